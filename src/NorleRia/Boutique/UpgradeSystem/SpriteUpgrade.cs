/*
 * Drives an upgrade whose visuals are sprite sets loaded from per-info prefabs. Before any
 * animation, each read of the current info instantiates the prefab for the base or upgraded info,
 * depending on the reward. StartUpgradeAnimation loads the upgraded set, shows it beside the
 * current one and sets m_CompletedUpgradeAnimation. From then on, current info is chosen by reward
 * state alone, and ApplyVisual keeps only the current set's sprites active. UpdateUpgradeAnimation
 * cross-fades the two sets through sprite alpha and the material _Ratio value.
 */
namespace NorleRia.Boutique.UpgradeSystem
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Sprite upgrade.
    /// </summary>
    public class SpriteUpgrade<T> : Upgrade<T>, ISpriteUpgrade where T : SpriteUpgradeInfo
    {
        /// <summary>
        /// The prefab path.
        /// </summary>
        private const string PREFAB_PATH = "Prefabs/BoutiqueUpgrades/";

        /// <summary>
        /// The m_ other info.
        /// </summary>
        private T m_OtherInfo;

        /// <summary>
        /// The m_ completed upgrade animation.
        /// </summary>
        protected bool m_CompletedUpgradeAnimation;

        /// <summary>
        /// Gets the sprites.
        /// </summary>
        /// <value>The sprites.</value>
        public List<AtlasSprite> Sprites
        {
            get
            {
                // Returns null while no info has been chosen yet.
                if (this.m_CurrentInfo == null)
                {
                    return null;
                }

                return this.m_CurrentInfo.Sprites;
            }
        }

        /// <summary>
        /// Applies the visual.
        /// </summary>
        public override void ApplyVisual()
        {
            base.ApplyVisual();

            // After an upgrade has started, both sprite sets exist in the scene, so whichever set
            // is not current is hidden.
            if (m_CompletedUpgradeAnimation)
            {
                if (m_CurrentInfo == m_BaseInfo)
                {
                    m_OtherInfo = m_UpgradedInfo;
                }
                else
                {
                    m_OtherInfo = m_BaseInfo;
                }

                m_OtherInfo.Sprites.ForEach(x => x.gameObject.SetActive(false));
                m_CurrentInfo.Sprites.ForEach(x => x.gameObject.SetActive(true));
            }

            // For all the tiles walls
            this.ApplyColourRampToWallSprites(this.Sprites);
        }

        /// <summary>
        /// Gets the current info.
        /// </summary>
        /// <returns>The current info.</returns>
        protected override T GetCurrentInfo()
        {
            // Once the flag is set, no further prefabs are instantiated here; the base class picks
            // an info by reward state alone.
            if (m_CompletedUpgradeAnimation)
            {
                return base.GetCurrentInfo();
            }

            if (NorleRia.FameSystem.FameManager.Instance.IsRewardUnlocked(RewardId))
            {
                this.LoadPrefab(ref m_UpgradedInfo);
                return m_UpgradedInfo;
            }

            this.LoadPrefab(ref m_BaseInfo);
            return m_BaseInfo;
        }

        /// <summary>
        /// Starts the upgrade animation.
        /// </summary>
        protected override void StartUpgradeAnimation()
        {
            base.StartUpgradeAnimation();

            // The upgraded sprites are ramped before they appear, and the flag is set in the same
            // step, so GetCurrentInfo stops loading prefabs from here on.
            this.LoadPrefab(ref m_UpgradedInfo);
            this.ApplyColourRampToWallSprites(m_UpgradedInfo.Sprites);

            m_OtherInfo = m_UpgradedInfo;
            m_CompletedUpgradeAnimation = true;

            // The incoming set starts invisible at alpha 0 and the outgoing set starts at alpha 1,
            // both on the upgrade material.
            foreach (AtlasSprite sprite in m_OtherInfo.Sprites)
            {
                sprite.gameObject.SetActive(true);
                sprite.Alpha = 0f;
                m_AssetController.SetUpgradeMaterial(sprite);
            }

            foreach (AtlasSprite sprite in m_CurrentInfo.Sprites)
            {
                sprite.gameObject.SetActive(true);
                sprite.Alpha = 1f;
                m_AssetController.SetUpgradeMaterial(sprite);
            }
        }

        /// <summary>
        /// Updates the upgrade animation.
        /// </summary>
        /// <param name="ratio">Ratio.</param>
        protected override void UpdateUpgradeAnimation(float ratio)
        {
            base.UpdateUpgradeAnimation(ratio);

            foreach (AtlasSprite sprite in m_CurrentInfo.Sprites)
            {
                // For the current set: at a ratio of 0.25, alpha is 1 and _Ratio is 0.5; at 0.75,
                // alpha is 0.5 and _Ratio is 1.
                sprite.Alpha = (ratio <= 0.5f) ? 1f : 1f - (2 * (ratio - 0.5f));
                sprite.MeshRenderer.material.SetFloat("_Ratio", Mathf.Clamp01((ratio <= 0.5f) ? 2 * ratio : 1f));
            }

            foreach (AtlasSprite sprite in m_OtherInfo.Sprites)
            {
                // For the incoming set: at a ratio of 0.25, alpha is 0.5 and _Ratio is 1; at 0.75,
                // alpha is 1 and _Ratio is 0.5; at 1, _Ratio is 0.
                sprite.Alpha = (ratio <= 0.5f) ? 2 * ratio : 1f;
                sprite.MeshRenderer.material.SetFloat("_Ratio", Mathf.Clamp01((ratio <= 0.5f) ? 1f : 1f - ((ratio - 0.5f) * 2)));
            }
        }

        /// <summary>
        /// Called when [upgrade animation done].
        /// </summary>
        protected override void OnUpgradeAnimationDone()
        {
            base.OnUpgradeAnimationDone();

            // Resets whatever set m_CurrentInfo holds at this moment to full alpha with _Ratio 0.
            foreach (AtlasSprite sprite in m_CurrentInfo.Sprites)
            {
                sprite.Alpha = 1f;
                sprite.MeshRenderer.material.SetFloat("_Ratio", 0f);
            }
        }

        /// <summary>
        /// Applies the colour ramp to wall sprites.
        /// </summary>
        /// <param name="sprites">Sprites.</param>
        protected void ApplyColourRampToWallSprites(List<AtlasSprite> sprites)
        {
            for (int i = 0; i < sprites.Count; i++)
            {
                // A ramp index of -1 is passed for every sprite. A null list, which the Sprites
                // property returns when no info is set, would throw here.
                m_AssetController.SetColorRampedMaterial(sprites[i].MeshRenderer.sharedMaterial, sprites[i], -1);
            }
        }

        /// <summary>
        /// Loads the prefab.
        /// </summary>
        /// <param name="info">Info.</param>
        protected void LoadPrefab(ref T info)
        {
            // With an empty path or a missing resource, info is left untouched and only a warning
            // is logged.
            if (!string.IsNullOrEmpty(info.PrefabPath))
            {
                if (Resources.Load<GameObject>(PREFAB_PATH + info.PrefabPath) == null)
                {
                    Debug.LogWarning(PREFAB_PATH + info.PrefabPath + "Does not exist.");

                    return;
                }

                GameObject obj = Object.Instantiate(Resources.Load<GameObject>(PREFAB_PATH + info.PrefabPath));

                Vector3 pos = Vector3.zero;
                // The x and y of the prefab's position are zeroed, but its own z is kept as a
                // depth offset under this object.
                pos.z = obj.transform.localPosition.z;

                obj.transform.parent = this.transform;
                obj.transform.localPosition = pos;

                info.SetSprites(obj);
            }
        }
    }
}
