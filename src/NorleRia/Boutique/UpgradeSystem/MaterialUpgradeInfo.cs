namespace NorleRia.Boutique.UpgradeSystem
{
    using UnityEngine;

    /// <summary>
    /// Material upgrade info: the name of the material this look puts on the upgrade's renderer.
    /// </summary>
    [System.Serializable]
    public class MaterialUpgradeInfo : UpgradeInfo
    {
        /// <summary>
        /// The m_ material name.
        /// </summary>
        [SerializeField]
        private string m_MaterialName;

        public string MaterialName
        {
            get { return m_MaterialName; }
        }
    }
}
