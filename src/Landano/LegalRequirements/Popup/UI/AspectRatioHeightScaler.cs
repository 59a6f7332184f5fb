/*
 * In portrait, where the screen is taller than it is wide, this component stretches its
 * RectTransform's height by the screen's height-to-width ratio once, in Awake, and leaves the
 * width unchanged. On landscape or square screens the size is left as authored.
 */
using UnityEngine;

namespace Landano.LegalRequirements.Popup.UI
{
    public class AspectRatioHeightScaler : MonoBehaviour
    {
        void Awake()
        {
            if (IsEqualToScreenOrientation())
            {
                // The component must sit on an object with a RectTransform, or this cast yields
                // null.
                RectTransform rectTransform = transform as RectTransform;
                Vector2 newSize = rectTransform.sizeDelta;
                float screenRatio = (float)Screen.height / Screen.width;
                // Only y is multiplied and x is kept; e.g. 1920x1080 gives ratio 1.78, height 400
                // becomes about 711.
                newSize = Vector3.Scale(newSize, new Vector3(1f, screenRatio, 1f));
                rectTransform.sizeDelta = newSize;
            }
        }

        /// <summary>
        /// A square screen returns false, so only strictly portrait screens are scaled.
        /// </summary>
        static bool IsEqualToScreenOrientation()
        {
            bool isEqual = false;
            float width = Screen.width;
            float height = Screen.height;
            isEqual = height > width;
            return isEqual;
        }
    }
}
