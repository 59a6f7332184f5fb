/*
 * A horizontal slider that both mirrors and drives scrolling of a ScrollItemController list.
 * Refresh measures the list from the first item's collider width and the item count, sizes the bar
 * from the visible-to-total ratio, and pulls the slider bounds inward by the bar size. After
 * Refresh has succeeded, Update sets the ratio each frame from DistanceTraveled /
 * TotalDistanceToTravel. Touches go the other way: OnTouchBegan and UpdateRatio hand positions to
 * SocialScrollBarBehaviour.ScrollByRatio, and OnTouchEnded calls FinishScroll.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class SocialFeedScrollBar : UISlider
{
    private const float BAR_PADDING = 30f;

    /// <summary>
    /// Ratios within this distance of 0 or 1 snap to that end in SetRatio.
    /// </summary>
    private const float SCROLL_BAR_RATIO_EPISLON = 0.003f;

    [SerializeField]
    protected ScrollItemController m_ScrollItemController;

    [SerializeField]
    protected ScrollTouchController m_ScrollTouchController;

    [SerializeField]
    protected bool m_EnableIfScrollable;

    [SerializeField]
    protected bool m_RefreshAtStart = true;

    [SerializeField]
    protected BoxCollider m_Collider;

    [SerializeField]
    protected SliderResize m_SliderResize;

    [SerializeField]
    protected Transform m_LeftBarAnchor;

    [SerializeField]
    protected Transform m_RightBarAnchor;

    /// <summary>
    /// Full list length in world units, including item scale and controller scale. It is compared
    /// with the clipping window to decide whether the list can scroll.
    /// </summary>
    private float m_ScollItemControllerLength;

    /// <summary>
    /// The same length without the item's local scale. It is the distance handed to ScrollByRatio.
    /// </summary>
    private float m_ScrollbarScrollerLength;

    private float m_ItemContainerSizeY;

    private bool m_HasInitialized;

    /// <summary>
    /// This is set only at the end of Refresh, so the checks and SetRatio inside the first Refresh
    /// see zero.
    /// </summary>
    private float m_ScrollerPadding;

    /// <summary>
    /// The x of the bounds before Refresh first pulls them inward.
    /// </summary>
    private float m_TrackMinX;

    private float m_TrackMaxX;

    /// <summary>
    /// These hold intermediate results of DistanceTraveled only and carry nothing between reads.
    /// </summary>
    [Header("Temporary Variables")]
    private float m_TempScrollerIndex;

    private float m_TempScrollerDistance;

    private float m_TempTotalDistance;

    public bool IsScrollable
    {
        get
        {
            // The list scrolls only when it is longer than the clipping window. For example, a
            // length of 520 against a window of 300 gives true.
            return m_ScollItemControllerLength > m_ScrollItemController.EndClippingPoint.position.x - m_ScrollItemController.BeginClippingPoint.position.x;
        }
    }

    private float TotalDistanceToTravel
    {
        get
        {
            // This is the overflow beyond the window plus padding. For example, 520 - 300 + 70 =
            // 290.
            return m_ScollItemControllerLength - (m_ScrollItemController.EndClippingPoint.position.x - m_ScrollItemController.BeginClippingPoint.position.x) + m_ScrollerPadding;
        }
    }

    public float DistanceTraveled
    {
        get
        {
            // Returns 0 for an empty list or one that cannot scroll, so the ratio then sits at 0.
            if (m_ScrollItemController.ScrollData.m_ComponentList != null && m_ScrollItemController.ScrollData.m_ComponentList.Count != 0 && IsScrollable)
            {
                // GetItem maps the top container slot through ScrollItemReferenceIndex to its data
                // item.
                ScrollDataItem scrollDataItem = GetItem(m_ScrollItemController.GetTopIndex());
                m_TempScrollerIndex = m_ScrollItemController.ScrollData.m_ComponentList.IndexOf(scrollDataItem);
                m_TempScrollerDistance = m_ScrollItemController.EndClippingPoint.position.x - scrollDataItem.m_ToBeDisplayed.transform.position.x;
                m_TempTotalDistance = m_TempScrollerIndex * m_ItemContainerSizeY;
                // This is the top item's index times the item size, plus the gap from the end clip
                // to that item, minus the window, plus padding. For example, index 3 and size 100
                // give 300; gap 50, window 300 and padding 70 give 300 + 50 - 300 + 70 = 120.
                m_TempTotalDistance = m_TempTotalDistance + m_TempScrollerDistance - (m_ScrollItemController.EndClippingPoint.position.x - m_ScrollItemController.BeginClippingPoint.position.x) + m_ScrollerPadding;
                return m_TempTotalDistance;
            }
            return 0f;
        }
    }

    public BoxCollider BoxCollider
    {
        get
        {
            return m_Collider;
        }
    }

    protected override void Start()
    {
        base.Start();
        if (m_RefreshAtStart)
        {
            Refresh();
        }
    }

    private void Update()
    {
        if (m_HasInitialized)
        {
            // This runs only after a successful Refresh. When the ratio is unchanged, SetRatio
            // skips the base call.
            SetRatio(DistanceTraveled / TotalDistanceToTravel);
        }
    }

    public void CancelTouch()
    {
        if (m_TouchableComponent != null)
        {
            m_TouchableComponent.getTouchHandler().CancelAllTouches();
        }
    }

    public void Refresh()
    {
        float scaledItemSize = 0f;
        float itemSize = 0f;
        // No scroll data yet counts as an empty list.
        int count = 0;
        if (m_ScrollItemController.ScrollData != null && m_ScrollItemController.ScrollData.m_ComponentList.Count > 0)
        {
            count = m_ScrollItemController.ScrollData.m_ComponentList.Count;
            // The first item's width stands for every item, so items are taken to be equal width.
            // scaledItemSize includes the item's local scale and itemSize does not.
            scaledItemSize = m_ScrollItemController.ScrollData.m_ComponentList[0].m_ItemCollider.bounds.size.x * m_ScrollItemController.ScrollData.m_ComponentList[0].m_ItemCollider.transform.localScale.x + m_ScrollItemController.PaddingPerItem;
            itemSize = m_ScrollItemController.ScrollData.m_ComponentList[0].m_ItemCollider.bounds.size.x + m_ScrollItemController.PaddingPerItem;
        }
        // For example, an item 80 wide at scale 1 with padding 20 gives 100, and 5 items give 100
        // * 5 + 20 = 520, times the controller scale.
        m_ScollItemControllerLength = scaledItemSize;
        m_ScollItemControllerLength *= count;
        m_ScollItemControllerLength += m_ScrollItemController.PaddingPerItem;
        m_ScollItemControllerLength *= m_ScrollItemController.transform.localScale.x;
        m_ScrollbarScrollerLength = itemSize;
        m_ScrollbarScrollerLength *= count;
        m_ScrollbarScrollerLength += m_ScrollItemController.PaddingPerItem;
        m_ScrollbarScrollerLength *= m_ScrollItemController.transform.localScale.x;
        m_ItemContainerSizeY = scaledItemSize;
        // When there is nothing to scroll, the component is disabled, which stops Update, and the
        // bar is set to full size. The NaN test catches a DistanceTraveled with no valid result.
        if (TotalDistanceToTravel <= 0f || !IsScrollable || float.IsNaN(DistanceTraveled))
        {
            enabled = false;
            m_SliderResize.UpdateSize(1f);
            return;
        }
        // The bar size is the visible fraction of the list, for example 300 / 520, which is about
        // 0.58.
        m_SliderResize.UpdateSize((m_ScrollItemController.EndClippingPoint.position.x - m_ScrollItemController.BeginClippingPoint.position.x) / m_ScollItemControllerLength);
        // Pulls both bounds inward by the bar size so the bar stays inside the track, each time
        // from the track's ends as they were before the first pull.
        if (!m_HasInitialized)
        {
            m_TrackMinX = m_MinBound.position.x;
            m_TrackMaxX = m_MaxBound.position.x;
        }
        m_MaxBound.position = new Vector3(m_TrackMaxX - m_SliderResize.BarSize, m_MaxBound.position.y, m_MaxBound.position.z);
        m_MinBound.position = new Vector3(m_TrackMinX + m_SliderResize.BarSize, m_MinBound.position.y, m_MinBound.position.z);
        base.Awake();
        SetRatio(DistanceTraveled / TotalDistanceToTravel);
        if (m_EnableIfScrollable)
        {
            m_Collider.enabled = IsScrollable;
        }
        // For example, padding 20 plus half of a 100 item gives 70.
        m_ScrollerPadding = m_ScrollItemController.PaddingPerItem + m_ItemContainerSizeY / 2f;
        m_HasInitialized = true;
        // A list that has grown long enough to scroll turns the bar back on.
        enabled = true;
    }

    protected override void UpdateRatio(TouchEvent evt)
    {
        Vector3 position = m_Camera.ScreenToWorldPoint(evt.position);
        position.x -= m_SliderResize.BarSize;
        // The touch point is moved to world space and shifted left by the bar size. It is then
        // kept between the left anchor and the pulled-in max bound before it drives the list.
        position.x = Mathf.Clamp(position.x, m_LeftBarAnchor.position.x, m_MaxBound.position.x);
        (m_ScrollItemController.ScrollBehaviour as SocialScrollBarBehaviour).ScrollByRatio(position, m_LeftBarAnchor, m_RightBarAnchor, m_ScrollbarScrollerLength + m_ScrollerPadding);
    }

    protected override void SetRatio(float ratio)
    {
        // For example, 0.002 becomes 0 and 0.998 becomes 1.
        if (ratio < SCROLL_BAR_RATIO_EPISLON)
        {
            ratio = 0f;
        }
        if (1f - ratio < SCROLL_BAR_RATIO_EPISLON)
        {
            ratio = 1f;
        }
        // Only a changed ratio is passed on to the base slider.
        if (ratio != m_Ratio)
        {
            base.SetRatio(ratio);
        }
    }

    private ScrollDataItem GetItem(int index)
    {
        return m_ScrollItemController.ScrollData.m_ComponentList[m_ScrollItemController.ScrollItemReferenceIndex[index]];
    }

    public override bool OnTouchBegan(TouchEvent evt)
    {
        // The list's own touches are cancelled so its drag does not compete with the bar. Passing
        // the left anchor gives ScrollByRatio a ratio of 1 and leaves its stored position at the
        // left anchor, so the first drag's direction is measured from there.
        m_ScrollTouchController.CancelTouches();
        (m_ScrollItemController.ScrollBehaviour as SocialScrollBarBehaviour).ScrollByRatio(m_LeftBarAnchor.position, m_LeftBarAnchor, m_RightBarAnchor, m_ScrollbarScrollerLength + m_ScrollerPadding);
        return base.OnTouchBegan(evt);
    }

    public override void OnTouchEnded(TouchEvent evt)
    {
        // After the base handles the touch end, FinishScroll tells the list's observers that
        // scrolling has stopped.
        base.OnTouchEnded(evt);
        (m_ScrollItemController.ScrollBehaviour as SocialScrollBarBehaviour).FinishScroll();
    }
}
