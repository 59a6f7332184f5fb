namespace NorleRia.Boutique.UpgradeSystem
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The boutique's asset controller: it is handed the full list of upgrades before any upgrade
    /// is handed it, and keeps it for the assets they share: one colour-ramped copy of each sprite
    /// material, and the upgrade material of the sprites that change look.
    /// </summary>
    public class AssetController : MonoBehaviour
    {
        /// <summary>
        /// The ramp shader, as the clothes use it.
        /// </summary>
        private const string RAMP_SHADER = "AlriLix/UnlitBlendColorRamp";

        /// <summary>
        /// The shader whose _Ratio blends a sprite between its two looks.
        /// </summary>
        private const string UPGRADE_SHADER = "AlriLix/BoutiqueUpgrade";

        /// <summary>
        /// The ramp the tint gives for "no ramp", as the clothes count them: 63 ramps, the last clear.
        /// </summary>
        private const int CLEAR_RAMP = 62;

        /// <summary>
        /// The boutique's upgrades.
        /// </summary>
        private List<BaseUpgrade> m_Upgrades = new List<BaseUpgrade>();

        /// <summary>
        /// The ramped copy of each material, found again from the material or from the copy.
        /// </summary>
        private Dictionary<Material, Material> m_RampedMaterials = new Dictionary<Material, Material>();

        /// <summary>
        /// Initialize the specified upgrades.
        /// </summary>
        /// <param name="upgrades">Upgrades.</param>
        public void Initialize(List<BaseUpgrade> upgrades)
        {
            m_Upgrades = upgrades;
        }

        /// <summary>
        /// Puts the shared ramped copy of the material on the sprite, and the ramp in its tint's
        /// green as the ramp shader reads it; -1 is no ramp.
        /// </summary>
        public void SetColorRampedMaterial(Material material, AtlasSprite sprite, int ramp)
        {
            Material ramped;
            if (!m_RampedMaterials.TryGetValue(material, out ramped))
            {
                ramped = new Material(material);
                ramped.shader = Shader.Find(RAMP_SHADER);
                ramped.SetTexture("_ColourTex", SingletonComponent<AssetLoader>.Instance.GetColourRamp());
                m_RampedMaterials[material] = ramped;
                m_RampedMaterials[ramped] = ramped;
            }

            Color tint = sprite.color;
            tint.g = ((ramp < 0 ? CLEAR_RAMP : ramp) + 0.5f) / 63f;
            sprite.color = tint;
            sprite.MeshRenderer.sharedMaterial = ramped;
        }

        /// <summary>
        /// Gives the sprite its own copy of its material on the upgrade shader, whose _Ratio the
        /// upgrade animates.
        /// </summary>
        public void SetUpgradeMaterial(AtlasSprite sprite)
        {
            Material material = new Material(sprite.MeshRenderer.sharedMaterial);
            material.shader = Shader.Find(UPGRADE_SHADER);
            sprite.MeshRenderer.sharedMaterial = material;
        }
    }
}
