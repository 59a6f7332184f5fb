using UnityEngine;

/// <summary>
/// Momentum scrolling that the scroll bar can also drive directly, with container recycling for
/// either axis.
/// </summary>
public class SocialScrollBarBehaviour : MomentumScrollBehaviour
{
    public Vector3 m_OldScrollPosition;

    public SocialScrollBarBehaviour(ScrollItemController scrollItemController)
        : base(scrollItemController)
    {
    }

    public void ScrollByRatio(Vector3 touchPosition, Transform minBound, Transform maxBound, float totalDistance)
    {
        Vector3 vector = touchPosition;
        // Ratio is measured from the max bound. For example, with min 0, max 10 and a touch at
        // 7.5, the ratio is 0.25; times 800 total that gives 200.
        float num = (maxBound.position.x - vector.x) / (maxBound.position.x - minBound.position.x);
        num = Mathf.Clamp01(num);
        float num2 = totalDistance * num;
        // Direction comes from comparing with the previous touch x. An unchanged x moves nothing.
        if (vector.x > m_OldScrollPosition.x)
        {
            MoveUpwards(new Vector3(num2, 0f, 0f));
        }
        else if (vector.x < m_OldScrollPosition.x)
        {
            MoveDownwards(new Vector3(num2, 0f, 0f));
        }
        m_ScrollItemController.FindSelectedComponent();
        m_OldScrollPosition = vector;
    }

    public void FinishScroll()
    {
        m_ScrollItemController.NotifyObservers(BaseItemController.eNotifyState.SCROLL_FINISHED);
    }

    /// <summary>
    /// Moves containers that have left the clipped area to the opposite end. It makes at most one
    /// pass per data item in each call.
    /// </summary>
    public override void SwitchItemContainers(Vector3 positionOffset, bool upwards)
    {
        GameObject gameObject = null;
        float num = 0f;
        Collider component = null;
        Collider component2 = null;
        for (int i = 0; i < m_ScrollItemController.ScrollData.ComponentList.Count; i++)
        {
            // Scrolling upwards recycles the top slot; otherwise it recycles the bottom slot.
            int num2 = (!upwards) ? m_BottomIndex : m_TopIndex;
            component = m_ScrollItemController.ItemContainers[num2].GetComponent<Collider>();
            Bounds bounds = component.bounds;
            if (!(m_ScrollItemController.ItemContainers[num2] != null))
            {
                continue;
            }
            Vector3 position = m_ScrollItemController.ItemContainers[num2].transform.position;
            if (upwards)
            {
                float y = m_ScrollItemController.BeginClippingPoint.position.y + bounds.extents.y;
                float num3 = m_ScrollItemController.BeginClippingPoint.position.x - bounds.extents.x;
                float num4 = (!m_ScrollItemController.IsVertical) ? num3 : y;
                // Only recycles once the container is fully past the begin clipping point, by at
                // least its half extent.
                if ((!m_ScrollItemController.IsVertical || !(position.y > num4)) && (m_ScrollItemController.IsVertical || !(position.x < num4)))
                {
                    continue;
                }
                num = 0f;
                int nextDataIndex = m_ScrollItemController.GetNextDataIndex(m_ScrollItemController.ScrollItemReferenceIndex[m_BottomIndex]);
                // For a non-loopable list, a next index that is not larger means the data has
                // ended, so the container stays put.
                if (!m_ScrollItemController.IsLoopable && nextDataIndex <= m_ScrollItemController.ScrollItemReferenceIndex[m_BottomIndex])
                {
                    continue;
                }
                // The slot takes the next data item and its image before it is measured and
                // placed.
                m_ScrollItemController.ScrollItemReferenceIndex[num2] = nextDataIndex;
                m_ScrollItemController.UpdateContainerImage(num2);
                float scrollItemContainerAdjustment = m_ScrollItemController.GetScrollItemContainerAdjustment(m_ScrollItemController.ItemContainers[num2]);
                gameObject = m_ScrollItemController.ItemContainers[m_BottomIndex];
                Collider component3 = gameObject.GetComponent<Collider>();
                Bounds bounds2 = component3.bounds;
                component2 = m_ScrollItemController.ItemContainers[num2].GetComponent<Collider>();
                Bounds bounds3 = component2.bounds;
                if (m_ScrollItemController.IsVertical)
                {
                    if (gameObject != null)
                    {
                        num = m_ScrollItemController.ItemContainers[num2].transform.position.y - bounds3.center.y;
                        // Places the container below the current bottom, using both half extents
                        // and the padding. num corrects for pivot versus collider centre. For
                        // example, centre 0, extents 50 and 50, padding 10 give -110.
                        position.y = bounds2.center.y - bounds3.extents.y - bounds2.extents.y - m_ScrollItemController.PaddingPerItem + num;
                        m_ScrollItemController.ItemContainers[num2].transform.position = position;
                        // Offset is stored relative to positionOffset, so later scroll moves keep
                        // the new placement.
                        m_ScrollItemController.ScrollItemContainersOffset[num2].y = position.y - positionOffset.y;
                    }
                    // Cross axis: aligns to the collider centre plus this container's adjustment.
                    position = m_ScrollItemController.ItemContainers[num2].transform.localPosition;
                    position.x = m_ScrollItemController.ItemContainers[num2].transform.position.x - bounds3.center.x;
                    position.x += scrollItemContainerAdjustment;
                    m_ScrollItemController.ItemContainers[num2].transform.localPosition = position;
                }
                else
                {
                    if (gameObject != null)
                    {
                        num = m_ScrollItemController.ItemContainers[num2].transform.position.x - bounds3.center.x;
                        // Places the container to the right of the current bottom. For example,
                        // centre 200, extents 60 and 60, padding 10 give 330.
                        position.x = bounds2.center.x + bounds3.extents.x + bounds2.extents.x + m_ScrollItemController.PaddingPerItem + num;
                        m_ScrollItemController.ItemContainers[num2].transform.position = position;
                        m_ScrollItemController.ScrollItemContainersOffset[num2].x = position.x - positionOffset.x;
                    }
                    position = m_ScrollItemController.ItemContainers[num2].transform.localPosition;
                    position.y = m_ScrollItemController.ItemContainers[num2].transform.position.y - bounds3.center.y;
                    position.y += scrollItemContainerAdjustment;
                    m_ScrollItemController.ItemContainers[num2].transform.localPosition = position;
                }
                // The recycled slot becomes the new bottom and the next slot becomes the top,
                // keeping the slots in ring order.
                m_BottomIndex = num2;
                m_TopIndex = m_ScrollItemController.GetNextIndex(num2);
            }
            else
            {
                float y2 = m_ScrollItemController.EndClippingPoint.position.y - bounds.extents.y;
                float num5 = m_ScrollItemController.EndClippingPoint.position.x + bounds.extents.x;
                float num6 = (!m_ScrollItemController.IsVertical) ? num5 : y2;
                // Mirror of the upwards case: the container must be fully past the end clipping
                // point.
                if ((!m_ScrollItemController.IsVertical || !(position.y < num6)) && (m_ScrollItemController.IsVertical || !(position.x > num6)))
                {
                    continue;
                }
                num = 0f;
                int previousDataIndex = m_ScrollItemController.GetPreviousDataIndex(m_ScrollItemController.ScrollItemReferenceIndex[m_TopIndex]);
                // For a non-loopable list, this stops at the first data item.
                if (!m_ScrollItemController.IsLoopable && previousDataIndex >= m_ScrollItemController.ScrollItemReferenceIndex[m_TopIndex])
                {
                    continue;
                }
                m_ScrollItemController.ScrollItemReferenceIndex[num2] = previousDataIndex;
                m_ScrollItemController.UpdateContainerImage(num2);
                float scrollItemContainerAdjustment2 = m_ScrollItemController.GetScrollItemContainerAdjustment(m_ScrollItemController.ItemContainers[num2]);
                gameObject = m_ScrollItemController.ItemContainers[m_TopIndex];
                component2 = m_ScrollItemController.ItemContainers[num2].GetComponent<Collider>();
                Bounds bounds4 = component2.bounds;
                if (m_ScrollItemController.IsVertical)
                {
                    if (gameObject != null)
                    {
                        num = m_ScrollItemController.ItemContainers[num2].transform.position.y - bounds4.center.y;
                        // Places the container above the current top, mirroring the upwards
                        // placement.
                        position.y = gameObject.GetComponent<Collider>().bounds.center.y + bounds4.extents.y + gameObject.GetComponent<Collider>().bounds.extents.y + m_ScrollItemController.PaddingPerItem + num;
                        m_ScrollItemController.ScrollItemContainersOffset[num2].y = position.y - positionOffset.y;
                        m_ScrollItemController.ItemContainers[num2].transform.position = position;
                    }
                    position = m_ScrollItemController.ItemContainers[num2].transform.localPosition;
                    position.x = m_ScrollItemController.ItemContainers[num2].transform.position.x - bounds4.center.x;
                    position.x += scrollItemContainerAdjustment2;
                    m_ScrollItemController.ItemContainers[num2].transform.localPosition = position;
                }
                else
                {
                    if (gameObject != null)
                    {
                        num = m_ScrollItemController.ItemContainers[num2].transform.position.x - bounds4.center.x;
                        // Places the container to the left of the current top. For example, centre
                        // 200, extents 60 and 60, padding 10 give 70.
                        position.x = gameObject.GetComponent<Collider>().bounds.center.x - bounds4.extents.x - gameObject.GetComponent<Collider>().bounds.extents.x - m_ScrollItemController.PaddingPerItem + num;
                        m_ScrollItemController.ScrollItemContainersOffset[num2].x = position.x - positionOffset.x;
                        m_ScrollItemController.ItemContainers[num2].transform.position = position;
                    }
                    position = m_ScrollItemController.ItemContainers[num2].transform.localPosition;
                    position.y = m_ScrollItemController.ItemContainers[num2].transform.position.y - bounds4.center.y;
                    position.y += scrollItemContainerAdjustment2;
                    m_ScrollItemController.ItemContainers[num2].transform.localPosition = position;
                }
                // The recycled slot becomes the new top and the previous slot becomes the bottom.
                m_TopIndex = num2;
                m_BottomIndex = m_ScrollItemController.GetPreviousIndex(num2);
            }
        }
    }
}
