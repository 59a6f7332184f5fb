using UnityEngine;

namespace NorleRia.Boutique.Payoff
{
    /// <summary>
    /// The gift of the boutique payoff: its anchor (moved, turned and scaled by the gift states),
    /// its white flash renderer, its sprite and glow, and the button that takes the player's tap.
    /// </summary>
    public class PayoffGift : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private Transform m_Anchor;

        [SerializeField]
        private Renderer m_WhiteRenderer;

        [SerializeField]
        private AtlasSprite m_Sprite;

        [SerializeField]
        private AtlasSprite m_GlowSprite;

        [SerializeField]
        private UIButton m_Button;

        #endregion

        #region Properties

        public Transform Anchor
        {
            get { return m_Anchor; }
        }

        public Renderer WhiteRenderer
        {
            get { return m_WhiteRenderer; }
        }

        public AtlasSprite Sprite
        {
            get { return m_Sprite; }
        }

        public AtlasSprite GlowSprite
        {
            get { return m_GlowSprite; }
        }

        public UIButton Button
        {
            get { return m_Button; }
        }

        #endregion

        #region Public methods

        public void SetOnscreen()
        {
            m_Anchor.gameObject.SetActive(true);
        }

        public void SetOffscreen()
        {
            m_Anchor.gameObject.SetActive(false);
        }

        #endregion
    }
}
