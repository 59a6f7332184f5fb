/*
 * Keeps this element's height at a fixed fraction of a container's height. Reset, or the Cache
 * Current menu item, stores the current height divided by the container height. Later, in play
 * mode, each size change of this element sets its height back to the container height times that
 * fraction.
 */
using UnityEngine;

namespace Landano.LegalRequirements.Popup.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class RelativeHeightScaler : MonoBehaviour
    {
        #region Private Properties

        private void Reset()
        {
            CacheCurrentValues();
        }

        private void OnRectTransformDimensionsChange()
        {
            if (Application.isPlaying)
            {
                Scale();
            }
        }        

        #endregion

        #region Private Functions

        [ContextMenu("Cache Current")]
        private void CacheCurrentValues()
        {
            if (m_ContainerRect != null)
            {
                m_RectTransform = GetComponent<RectTransform>();

                var containerHeight = m_ContainerRect.sizeDelta.y;
                var currentHeight = m_RectTransform.sizeDelta.y;

                // For example, 200 inside 800 stores 0.25. A container height of zero gives an
                // infinite or NaN fraction.
                m_PercentOfContainer = currentHeight / containerHeight;
            }
        }

        private void Scale()
        {
            if (m_ContainerRect != null)
            {
                m_RectTransform = GetComponent<RectTransform>();

                var containerHeight = m_ContainerRect.sizeDelta.y;
                // With 0.25 stored, a container grown to 1000 yields a height of 250; width is
                // left as it is.
                var targetHeight = containerHeight * m_PercentOfContainer;

                var rectSize = m_RectTransform.sizeDelta;
                rectSize.y = targetHeight;
                m_RectTransform.sizeDelta = rectSize;
            }
        }

        #endregion

        #region Member Variables

        private RectTransform m_RectTransform;

        [SerializeField] private RectTransform m_ContainerRect;
        [SerializeField] private float m_PercentOfContainer;

        #endregion


    }
}
