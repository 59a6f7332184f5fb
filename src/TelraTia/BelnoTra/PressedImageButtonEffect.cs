/*
 * Swaps a button image's sprite while the button is pressed. Awake stores the image's starting
 * sprite and builds the pressed sprite from a texture once. Pressing shows the pressed sprite, and
 * release or deselect restores the original.
 */
using TelraTia.BelnoTra.Extensions;
using UnityEngine;

namespace TelraTia.BelnoTra
{
    public class PressedImageButtonEffect : BUIButtonEffect
    {
        protected override void Awake()
        {
            base.Awake();

            if (m_Image != null)
                m_OriginalSprite = m_Image.sprite;

            if (m_PressedImage != null)
                m_PressedSprite = m_PressedImage.ToSprite();
        }

        #region EFFECTS

        protected override void OnButtonPressed(IBUIButton button)
        {
            base.OnButtonPressed(button);

            if (m_Image != null)
                m_Image.sprite = m_PressedSprite;
        }

        protected override void OnButtonReleased(IBUIButton button)
        {
            base.OnButtonReleased(button);

            if (m_Image != null)
                m_Image.sprite = m_OriginalSprite;
        }

        /// <summary>
        /// Unlike the other handlers, this one does not call the base method, so only the sprite
        /// restore happens here.
        /// </summary>
        protected override void OnButtonDeselected(IBUIButton button)
        {
            if (m_Image != null)
                m_Image.sprite = m_OriginalSprite;
        }

        #endregion

        #region Constants

        private const string DEBUG_TAG = "BelnoTra";

        #endregion

        #region Member Variables

        [SerializeField] private BUIImage m_Image;
        [SerializeField] private Texture2D m_PressedImage;

        private Sprite m_PressedSprite;
        private Sprite m_OriginalSprite;

        #endregion
    }
}
