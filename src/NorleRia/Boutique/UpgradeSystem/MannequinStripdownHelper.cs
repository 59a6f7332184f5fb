namespace NorleRia.Boutique.UpgradeSystem
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Data-only asset created from the asset menu; the getters return the stored list instances
    /// themselves, so callers can still change their contents.
    /// </summary>
    [CreateAssetMenu(fileName = "MannequinStripdownHelper", menuName = "ScriptableObjects/JALVIZA/Boutique/Mannequin Stripdown Helper")]
    public class MannequinStripdownHelper : ScriptableObject
    {
        [System.Serializable]
        public struct sBodyAnchor
        {
            /// <summary>
            /// Pairs an anchor name with the version names listed for it.
            /// </summary>
            public string AnchorName;
            public List<string> Versions;
        }

        /// <summary>
        /// The m_ clothing remove.
        /// </summary>
        [SerializeField]
        private List<string> m_ClothingRemove;

        /// <summary>
        /// The m_ body keep.
        /// </summary>
        [SerializeField]
        private List<sBodyAnchor> m_BodyKeep;

        /// <summary>
        /// The m_ body remove.
        /// </summary>
        [SerializeField]
        private List<string> m_BodyRemove;

        /// <summary>
        /// Gets the clothing remove.
        /// </summary>
        /// <value>The clothing remove.</value>
        public List<string> ClothingRemove
        {
            get
            {
                return m_ClothingRemove;
            }
        }

        /// <summary>
        /// Gets the body keep.
        /// </summary>
        /// <value>The body keep.</value>
        public List<sBodyAnchor> BodyKeep
        {
            get
            {
                return m_BodyKeep;
            }
        }

        /// <summary>
        /// Gets the body remove.
        /// </summary>
        /// <value>The body remove.</value>
        public List<string> BodyRemove
        {
            get
            {
                return m_BodyRemove;
            }
        }
    }
}
