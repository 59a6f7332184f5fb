namespace NorleRia.Boutique.UpgradeSystem
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Sprite upgrade info: the prefab of this look, loaded from the boutique upgrades' prefabs,
    /// and the sprites it holds once loaded.
    /// </summary>
    [System.Serializable]
    public class SpriteUpgradeInfo : UpgradeInfo
    {
        /// <summary>
        /// The m_ prefab path.
        /// </summary>
        [SerializeField]
        private string m_PrefabPath;

        /// <summary>
        /// The m_ sprites.
        /// </summary>
        private List<AtlasSprite> m_Sprites = new List<AtlasSprite>();

        /// <summary>
        /// Gets the prefab path.
        /// </summary>
        /// <value>The prefab path.</value>
        public string PrefabPath
        {
            get { return m_PrefabPath; }
        }

        /// <summary>
        /// Gets the sprites.
        /// </summary>
        /// <value>The sprites.</value>
        public List<AtlasSprite> Sprites
        {
            get { return m_Sprites; }
        }

        /// <summary>
        /// Takes the sprites of the loaded prefab as this look's sprites.
        /// </summary>
        /// <param name="root">The loaded prefab.</param>
        public void SetSprites(GameObject root)
        {
            m_Sprites = new List<AtlasSprite>(root.GetComponentsInChildren<AtlasSprite>(true));
        }
    }
}
