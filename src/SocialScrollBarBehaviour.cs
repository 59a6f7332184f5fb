/*
 * Adds bar-driven scrolling and its own container recycling on top of momentum scrolling.
 * ScrollByRatio turns a touch x between two anchors into a distance and moves up or down according
 * to which way x changed since the last call; m_OldScrollPosition carries that x between calls.
 * SwitchItemContainers recycles containers that have passed a clipping point: it gives each one
 * the next or previous data index, refreshes its image and places it beside the container on the
 * far end using collider bounds, padding and pivot offset, then moves m_TopIndex and m_BottomIndex
 * on.
 */
using UnityEngine;

public class SocialScrollBarBehaviour : MomentumScrollBehaviour
{
    /// <summary>
    /// The touch position from the previous ScrollByRatio call; only its x is compared.
    /// </summary>
    public Vector3 m_OldScrollPosition;

    public SocialScrollBarBehaviour(ScrollItemController scrollItemController)
        : base(scrollItemController)
    {
    }

    public void ScrollByRatio(Vector3 touchPosition, Transform minBound, Transform maxBound, float totalDistance)
    {
        // The ratio is 1 at minBound and 0 at maxBound. For example, min x 0, max x 10 and touch x
        // 7.5 give (10 - 7.5) / 10 = 0.25, and a total of 400 gives 100.
        float ratio = (maxBound.position.x - touchPosition.x) / (maxBound.position.x - minBound.position.x);
        ratio = Mathf.Clamp01(ratio);
        float distance = totalDistance * ratio;
        // The direction comes from the change in x alone. With an unchanged x nothing moves, but
        // the selection lookup and the stored position still update.
        if (touchPosition.x > m_OldScrollPosition.x)
        {
            MoveUpwards(new Vector3(distance, 0f, 0f));
        }
        else if (touchPosition.x < m_OldScrollPosition.x)
        {
            MoveDownwards(new Vector3(distance, 0f, 0f));
        }
        m_ScrollItemController.FindSelectedComponent();
        m_OldScrollPosition = touchPosition;
    }

    public void FinishScroll()
    {
        m_ScrollItemController.NotifyObservers(BaseItemController.eNotifyState.SCROLL_FINISHED);
    }

    public override void SwitchItemContainers(Vector3 positionOffset, bool upwards)
    {
        GameObject neighbour = null;
        float pivotOffset = 0f;
        Collider slotCollider = null;
        Collider placedCollider = null;
        // The loop runs once per data item and each pass can recycle at most one container.
        // slotIndex is re-read each pass because the indices move after every recycle.
        for (int i = 0; i < m_ScrollItemController.ScrollData.ComponentList.Count; i++)
        {
            // Moving upwards takes the container at m_TopIndex; moving downwards takes the one at
            // m_BottomIndex.
            int slotIndex = (!upwards) ? m_BottomIndex : m_TopIndex;
            slotCollider = m_ScrollItemController.ItemContainers[slotIndex].GetComponent<Collider>();
            Bounds slotBounds = slotCollider.bounds;
            if (!(m_ScrollItemController.ItemContainers[slotIndex] != null))
            {
                continue;
            }
            Vector3 position = m_ScrollItemController.ItemContainers[slotIndex].transform.position;
            if (upwards)
            {
                float limitY = m_ScrollItemController.BeginClippingPoint.position.y + slotBounds.extents.y;
                float limitX = m_ScrollItemController.BeginClippingPoint.position.x - slotBounds.extents.x;
                float limit = (!m_ScrollItemController.IsVertical) ? limitX : limitY;
                // Upwards, a container is recycled only once it is past the begin clip by half its
                // size: above it when vertical, to its left when horizontal. For example, begin x
                // 0 and half width 50 give a limit of -50, so a container at -60 qualifies.
                if ((!m_ScrollItemController.IsVertical || !(position.y > limit)) && (m_ScrollItemController.IsVertical || !(position.x < limit)))
                {
                    continue;
                }
                pivotOffset = 0f;
                int nextDataIndex = m_ScrollItemController.GetNextDataIndex(m_ScrollItemController.ScrollItemReferenceIndex[m_BottomIndex]);
                // On a list that does not loop, a next index that is not larger than the bottom's
                // marks the end of the data, so the container stays put.
                if (!m_ScrollItemController.IsLoopable && nextDataIndex <= m_ScrollItemController.ScrollItemReferenceIndex[m_BottomIndex])
                {
                    continue;
                }
                m_ScrollItemController.ScrollItemReferenceIndex[slotIndex] = nextDataIndex;
                m_ScrollItemController.UpdateContainerImage(slotIndex);
                // This adjustment is added on the cross axis after placement.
                float scrollItemContainerAdjustment = m_ScrollItemController.GetScrollItemContainerAdjustment(m_ScrollItemController.ItemContainers[slotIndex]);
                neighbour = m_ScrollItemController.ItemContainers[m_BottomIndex];
                Collider neighbourCollider = neighbour.GetComponent<Collider>();
                Bounds neighbourBounds = neighbourCollider.bounds;
                placedCollider = m_ScrollItemController.ItemContainers[slotIndex].GetComponent<Collider>();
                Bounds placedBounds = placedCollider.bounds;
                if (m_ScrollItemController.IsVertical)
                {
                    if (neighbour != null)
                    {
                        pivotOffset = m_ScrollItemController.ItemContainers[slotIndex].transform.position.y - placedBounds.center.y;
                        // Places the container below the current bottom, using both half extents
                        // and the padding. pivotOffset corrects for pivot versus collider centre. For
                        // example, centre 0, extents 50 and 50, padding 10 give -110.
                        position.y = neighbourBounds.center.y - placedBounds.extents.y - neighbourBounds.extents.y - m_ScrollItemController.PaddingPerItem + pivotOffset;
                        m_ScrollItemController.ItemContainers[slotIndex].transform.position = position;
                        // The offset is stored relative to positionOffset, recording where the
                        // container sits against the current scroll offset.
                        m_ScrollItemController.ScrollItemContainersOffset[slotIndex].y = position.y - positionOffset.y;
                    }
                    position = m_ScrollItemController.ItemContainers[slotIndex].transform.localPosition;
                    // The cross axis is reset to the pivot-to-centre gap plus the container
                    // adjustment.
                    position.x = m_ScrollItemController.ItemContainers[slotIndex].transform.position.x - placedBounds.center.x;
                    position.x += scrollItemContainerAdjustment;
                    m_ScrollItemController.ItemContainers[slotIndex].transform.localPosition = position;
                }
                else
                {
                    if (neighbour != null)
                    {
                        pivotOffset = m_ScrollItemController.ItemContainers[slotIndex].transform.position.x - placedBounds.center.x;
                        // Places the container to the right of the neighbour. For example, centre
                        // 200, extents 50 and 50 and padding 10 give 310 before pivotOffset.
                        position.x = neighbourBounds.center.x + placedBounds.extents.x + neighbourBounds.extents.x + m_ScrollItemController.PaddingPerItem + pivotOffset;
                        m_ScrollItemController.ItemContainers[slotIndex].transform.position = position;
                        m_ScrollItemController.ScrollItemContainersOffset[slotIndex].x = position.x - positionOffset.x;
                    }
                    position = m_ScrollItemController.ItemContainers[slotIndex].transform.localPosition;
                    position.y = m_ScrollItemController.ItemContainers[slotIndex].transform.position.y - placedBounds.center.y;
                    position.y += scrollItemContainerAdjustment;
                    m_ScrollItemController.ItemContainers[slotIndex].transform.localPosition = position;
                }
                m_BottomIndex = slotIndex;
                // The recycled container becomes the new bottom, and the slot after it becomes the
                // top.
                m_TopIndex = m_ScrollItemController.GetNextIndex(slotIndex);
            }
            else
            {
                float limitY = m_ScrollItemController.EndClippingPoint.position.y - slotBounds.extents.y;
                float limitX = m_ScrollItemController.EndClippingPoint.position.x + slotBounds.extents.x;
                float limit = (!m_ScrollItemController.IsVertical) ? limitX : limitY;
                // Downwards mirrors the upward test against the end clip: below it when vertical,
                // to its right when horizontal, by half the container's size.
                if ((!m_ScrollItemController.IsVertical || !(position.y < limit)) && (m_ScrollItemController.IsVertical || !(position.x > limit)))
                {
                    continue;
                }
                pivotOffset = 0f;
                int previousDataIndex = m_ScrollItemController.GetPreviousDataIndex(m_ScrollItemController.ScrollItemReferenceIndex[m_TopIndex]);
                // On a list that does not loop, a previous index that is not smaller than the
                // top's marks the start of the data, so the container stays put.
                if (!m_ScrollItemController.IsLoopable && previousDataIndex >= m_ScrollItemController.ScrollItemReferenceIndex[m_TopIndex])
                {
                    continue;
                }
                m_ScrollItemController.ScrollItemReferenceIndex[slotIndex] = previousDataIndex;
                m_ScrollItemController.UpdateContainerImage(slotIndex);
                float scrollItemContainerAdjustment = m_ScrollItemController.GetScrollItemContainerAdjustment(m_ScrollItemController.ItemContainers[slotIndex]);
                neighbour = m_ScrollItemController.ItemContainers[m_TopIndex];
                placedCollider = m_ScrollItemController.ItemContainers[slotIndex].GetComponent<Collider>();
                Bounds placedBounds = placedCollider.bounds;
                if (m_ScrollItemController.IsVertical)
                {
                    if (neighbour != null)
                    {
                        pivotOffset = m_ScrollItemController.ItemContainers[slotIndex].transform.position.y - placedBounds.center.y;
                        position.y = neighbour.GetComponent<Collider>().bounds.center.y + placedBounds.extents.y + neighbour.GetComponent<Collider>().bounds.extents.y + m_ScrollItemController.PaddingPerItem + pivotOffset;
                        // Here the offset is written before the move, the reverse of the upward
                        // branch; both read the same local position, so the result is the same.
                        m_ScrollItemController.ScrollItemContainersOffset[slotIndex].y = position.y - positionOffset.y;
                        m_ScrollItemController.ItemContainers[slotIndex].transform.position = position;
                    }
                    position = m_ScrollItemController.ItemContainers[slotIndex].transform.localPosition;
                    position.x = m_ScrollItemController.ItemContainers[slotIndex].transform.position.x - placedBounds.center.x;
                    position.x += scrollItemContainerAdjustment;
                    m_ScrollItemController.ItemContainers[slotIndex].transform.localPosition = position;
                }
                else
                {
                    if (neighbour != null)
                    {
                        pivotOffset = m_ScrollItemController.ItemContainers[slotIndex].transform.position.x - placedBounds.center.x;
                        // Places the container to the left of the neighbour. For example, centre
                        // 200, extents 50 and 50 and padding 10 give 90 before pivotOffset.
                        position.x = neighbour.GetComponent<Collider>().bounds.center.x - placedBounds.extents.x - neighbour.GetComponent<Collider>().bounds.extents.x - m_ScrollItemController.PaddingPerItem + pivotOffset;
                        m_ScrollItemController.ScrollItemContainersOffset[slotIndex].x = position.x - positionOffset.x;
                        m_ScrollItemController.ItemContainers[slotIndex].transform.position = position;
                    }
                    position = m_ScrollItemController.ItemContainers[slotIndex].transform.localPosition;
                    position.y = m_ScrollItemController.ItemContainers[slotIndex].transform.position.y - placedBounds.center.y;
                    position.y += scrollItemContainerAdjustment;
                    m_ScrollItemController.ItemContainers[slotIndex].transform.localPosition = position;
                }
                m_TopIndex = slotIndex;
                // The recycled container becomes the new top, and the slot before it becomes the
                // bottom.
                m_BottomIndex = m_ScrollItemController.GetPreviousIndex(slotIndex);
            }
        }
    }
}
