namespace NorleRia.Boutique.UpgradeSystem
{
    using UnityEngine;

    /// <summary>
    /// Material upgrade: its renderer shows the material of the current info, loaded from the
    /// boutique's materials.
    /// </summary>
    public class MaterialUpgrade<T> : Upgrade<T>, IMaterialUpgrade where T : MaterialUpgradeInfo
    {
        /// <summary>
        /// The material path.
        /// </summary>
        private const string MATERIAL_PATH = "Materials/Boutique/";

        /// <summary>
        /// The m_ asset renderer.
        /// </summary>
        [Header("Material")]
        [SerializeField]
        private Renderer m_AssetRenderer;

        public Renderer AssetRenderer
        {
            get { return m_AssetRenderer; }
        }

        /// <summary>
        /// Gets the name of the current info's material.
        /// </summary>
        public string MaterialName
        {
            get { return m_CurrentInfo.MaterialName; }
        }

        /// <summary>
        /// Applies the visual.
        /// </summary>
        public override void ApplyVisual()
        {
            base.ApplyVisual();

            m_AssetRenderer.sharedMaterial = Resources.Load<Material>(MATERIAL_PATH + this.MaterialName);
        }
    }
}
