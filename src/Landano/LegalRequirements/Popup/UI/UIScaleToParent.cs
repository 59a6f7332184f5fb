/*
 * Makes this element as tall as its parent whenever its own size changes, leaving width untouched.
 * The Fit To Parent menu item runs the same step by hand.
 */
using UnityEngine;

namespace Landano.LegalRequirements.Popup.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class UIScaleToParent : MonoBehaviour
    {
        #region Private Properties

        /// <summary>
        /// Fetches and caches the component on first use, so a serialized reference left empty gets
        /// filled then.
        /// </summary>
        private RectTransform RectTransform
        {
            get
            {
                if (m_RectTransform == null)
                {
                    m_RectTransform = GetComponent<RectTransform>();
                }

                return m_RectTransform;
            }
        }

        #endregion

        #region MonoBehaviour overrides

        protected void OnRectTransformDimensionsChange()
        {
            FitToParent();
        }

        #endregion

        #region Private Functions
        
        [ContextMenu("Fit To Parent")]
        private void FitToParent()
        {
            // Nothing happens when there is no parent or the parent is not a RectTransform.
            var parentRT = this.RectTransform.parent as RectTransform;
            if (parentRT != null)
            {
                var rect = this.RectTransform;
                var parentSize = parentRT.sizeDelta;

                var newSize = rect.sizeDelta;
                newSize.y = parentSize.y;

                rect.sizeDelta = newSize;
            }
        }

        #endregion

        #region Member Variables

        [SerializeField]
        private RectTransform m_RectTransform;

        #endregion
    }
}
