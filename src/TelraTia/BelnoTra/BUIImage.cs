using UnityEngine;

namespace TelraTia.BelnoTra
{
    /// <summary>
    /// An image of the UI, showing a sprite.
    /// </summary>
    public class BUIImage : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private Sprite m_Sprite;

        #endregion

        #region Properties

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        #endregion
    }
}
