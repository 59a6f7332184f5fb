namespace NorleRia.Boutique.UpgradeSystem
{
    using UnityEngine;

    /// <summary>
    /// Clothes upgrade info: the colour ramps of the wall holes behind the clothes, the first
    /// before the WALL reward, the second after it.
    /// </summary>
    [System.Serializable]
    public class ClothesUpgradeInfo : SpriteUpgradeInfo
    {
        /// <summary>
        /// The m_ first wall ramp index.
        /// </summary>
        [SerializeField]
        private int m_FirstWallRampIndex;

        /// <summary>
        /// The m_ second wall ramp index.
        /// </summary>
        [SerializeField]
        private int m_SecondWallRampIndex;

        public int FirstWallRampIndex
        {
            get { return m_FirstWallRampIndex; }
        }

        public int SecondWallRampIndex
        {
            get { return m_SecondWallRampIndex; }
        }
    }
}
