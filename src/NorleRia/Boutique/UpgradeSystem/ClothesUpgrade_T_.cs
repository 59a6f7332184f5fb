/*
 * Dresses a boutique clothes upgrade on top of the sprite upgrade's visual pass. It tints the hole
 * sprites with a wall colour ramp chosen by the wall reward, and shows one light sprite chosen by
 * the floor reward. The current info is always the upgraded info, and reading it instantiates that
 * info's prefab again. Lights come from sLightSprite, a serialized struct that loads each light
 * prefab on its first request, parents it under this object and caches it for later requests.
 */
namespace NorleRia.Boutique.UpgradeSystem
{
    using System.Collections.Generic;
    using FameSystem;
    using UnityEngine;

    /// <summary>
    /// Clothes upgrade.
    /// </summary>
    public class ClothesUpgrade<T> : SpriteUpgrade<T> where T : ClothesUpgradeInfo
    {
        /// <summary>
        /// The m_ hole sprites.
        /// </summary>
        [Header("Holes")]
        [SerializeField]
        private List<AtlasSprite> m_HoleSprites;

        /// <summary>
        /// The m_ light sprite.
        /// </summary>
        [SerializeField]
        private sLightSprite m_LightSprite;

        /// <summary>
        /// Applies the visual.
        /// </summary>
        public override void ApplyVisual()
        {
            // The sprite pass runs first: it settles which info is current, swaps the visible
            // sprite sets and ramps those sprites. The code below only adds holes and lights on
            // top of it.
            base.ApplyVisual();

            if (this.m_CurrentInfo != null)
            {
                this.ApplyColourRampToWallSprites(this.m_CurrentInfo, this.m_HoleSprites);
                // AllSprites holds only lights loaded by earlier calls, so a light loaded further
                // down in this call gets no clear ramp on this pass.
                this.ApplyClearColourRamp(m_LightSprite.AllSprites);

                if (this.CanShowLight())
                {
                    // Exactly one light ends up visible: the upgrade light once the floor reward
                    // is unlocked, otherwise the base light. Either getter loads its prefab on
                    // first use.
                    bool isFloorUnlock = FameManager.Instance.IsRewardUnlocked(Rewards.eRewardId.FLOOR);
                    // The lights already loaded are hidden first, so only the one shown below is on.
                    m_LightSprite.AllSprites.ForEach(x => x.gameObject.SetActive(false));

                    if (!isFloorUnlock)
                    {
                        if (m_LightSprite.GetBaseLightSprite(this.transform) != null)
                        {
                            m_LightSprite.GetBaseLightSprite(this.transform).gameObject.SetActive(!isFloorUnlock);
                        }
                    }
                    else if (m_LightSprite.GetUpgradeLightSprite(this.transform) != null)
                    {
                        m_LightSprite.GetUpgradeLightSprite(this.transform).gameObject.SetActive(isFloorUnlock);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the current info.
        /// </summary>
        /// <returns>The current info.</returns>
        protected override T GetCurrentInfo()
        {
            // Reward state is never checked here. Every read loads the upgraded prefab through
            // SpriteUpgrade.LoadPrefab and returns the upgraded info.
            this.LoadPrefab(ref m_UpgradedInfo);
            return m_UpgradedInfo;
        }

        /// <summary>
        /// Applies the colour ramp to wall sprites.
        /// </summary>
        /// <param name="info">Info.</param>
        /// <param name="sprites">Sprites.</param>
        protected void ApplyColourRampToWallSprites(ClothesUpgradeInfo info, List<AtlasSprite> sprites)
        {
            // The ramp index is the same for every sprite: SecondWallRampIndex once the wall
            // reward is unlocked, otherwise FirstWallRampIndex.
            bool isTwoColoured = FameManager.Instance.IsRewardUnlocked(Rewards.eRewardId.WALL);
            int ramp = 0;

            for (int i = 0; i < sprites.Count; i++)
            {
                ramp = isTwoColoured ? info.SecondWallRampIndex : info.FirstWallRampIndex;
                m_AssetController.SetColorRampedMaterial(sprites[i].MeshRenderer.sharedMaterial, sprites[i], ramp);
            }
        }

        /// <summary>
        /// Applies the clear colour ramp.
        /// </summary>
        /// <param name="sprites">Sprites.</param>
        protected void ApplyClearColourRamp(List<AtlasSprite> sprites)
        {
            for (int i = 0; i < sprites.Count; i++)
            {
                // A ramp index of -1 is passed here, the value the sprite upgrade also uses for
                // its own wall sprites.
                m_AssetController.SetColorRampedMaterial(sprites[i].MeshRenderer.sharedMaterial, sprites[i], -1);
            }
        }

        /// <summary>
        /// Returns true here. An override that returns false skips all light handling in
        /// ApplyVisual.
        /// </summary>
        protected virtual bool CanShowLight()
        {
            return true;
        }
    }

    /// <summary>
    /// Holds the inspector-set prefab paths and z depths for a base and an upgrade light, plus the
    /// sprites loaded from them.
    /// </summary>
    [System.Serializable]
    public struct sLightSprite
    {
        private const string PREFAB_PATH = "Prefabs/BoutiqueUpgrades/";

        // Sauvegarder pour ne pas load plusieurs fois
        private AtlasSprite m_BaseLightSprite;
        private AtlasSprite m_UpgradeLightSprite;

        public string m_BaseLightPrefabPath;
        public float m_BaseLocalZDepth;
        public string m_UpgradeLightPrefabPath;
        public float m_UpgradeLocalZDepth;

        /// <summary>
        /// Loads lazily. If the path is empty or the resource is missing, the field stays null,
        /// null is returned, and the next call tries again.
        /// </summary>
        public AtlasSprite GetBaseLightSprite(Transform spriteParent)
        {
            if (m_BaseLightSprite == null)
            {
                LoadPrefab(ref m_BaseLightSprite, m_BaseLocalZDepth, m_BaseLightPrefabPath, spriteParent);
            }

            return m_BaseLightSprite;
        }

        public AtlasSprite GetUpgradeLightSprite(Transform spriteParent)
        {
            if (m_UpgradeLightSprite == null)
            {
                LoadPrefab(ref m_UpgradeLightSprite, m_UpgradeLocalZDepth, m_UpgradeLightPrefabPath, spriteParent);
            }

            return m_UpgradeLightSprite;
        }

        /// <summary>
        /// Builds a new list on each read, with zero to two entries: only the lights loaded so far,
        /// base light first.
        /// </summary>
        public List<AtlasSprite> AllSprites
        {
            get
            {
                List<AtlasSprite> spr = new List<AtlasSprite>();

                if (m_BaseLightSprite != null)
                {
                    spr.Add(m_BaseLightSprite);
                }

                if (m_UpgradeLightSprite != null)
                {
                    spr.Add(m_UpgradeLightSprite);
                }

                return spr;
            }
        }

        /// <summary>
        /// The prefab is looked up under PREFAB_PATH plus path. The new instance is parented to
        /// spriteParent at local position (0, 0, zDepth); for example, a zDepth of -0.1 places it
        /// at (0, 0, -0.1).
        /// </summary>
        private void LoadPrefab(ref AtlasSprite sprite, float zDepth, string path, Transform spriteParent)
        {
            if (!string.IsNullOrEmpty(path))
            {
                if (Resources.Load<GameObject>(PREFAB_PATH + path) == null)
                {
                    Debug.LogWarning(PREFAB_PATH + path + "Does not exist.");

                    return;
                }

                GameObject obj = Object.Instantiate(Resources.Load<GameObject>(PREFAB_PATH + path));
                sprite = obj.GetComponent<AtlasSprite>();

                Vector3 pos = Vector3.zero;
                pos.z = zDepth;

                obj.transform.parent = spriteParent;
                obj.transform.localPosition = pos;
            }
        }
    }
}
