/*
 * Plays a mannequin's clothing upgrade as a cross-fade between two snapshots. ApplyVisual dresses
 * the mannequin in the last clothing reward and renders it into the old-clothes texture.
 * SetupUpgrade then takes that snapshot again, dresses the mannequin in the next payoff reward,
 * and renders the new clothes twice, once plain and once through the blur camera for a glow. The
 * payoff clothing renderers stay hidden until the animation reaches its halfway point. The three
 * render textures belong to this component and are released when it is destroyed.
 */
namespace NorleRia.Boutique.UpgradeSystem
{
    using System.Collections.Generic;
    using FameSystem;
    using NorleRia.Dressup;
    using NorleRia.Dressup.Body;
    using NorleRia.Dressup.Clothing;
    using NorleRia.Rewards;
    using NorleRia.Utilities;
    using TelraTia;
    using UnityEngine;

    /// <summary>
    /// Mannequin upgrade.
    /// </summary>
    public class MannequinUpgrade<T> : Upgrade<T> where T : MannequinUpgradeInfo
    {
        /// <summary>
        /// The m_ mannequin.
        /// </summary>
        [SerializeField]
        [Header("Mannequin")]
        private Character m_Mannequin;
        /// <summary>
        /// This ramp index is handed to CharacterGeneration.SetMannequin on every ApplyVisual.
        /// </summary>
        [SerializeField]
        private int m_ColorRamp;

        /// <summary>
        /// The m_ on clothes applied.
        /// </summary>
        [Header("Payoff")]
        private System.Action m_OnClothesApplied;

        /// <summary>
        /// The m_ screenshot camera.
        /// </summary>
        [SerializeField]
        private Camera m_ScreenshotCamera;

        /// <summary>
        /// The m_ blur camera.
        /// </summary>
        [SerializeField]
        private Camera m_BlurCamera;

        /// <summary>
        /// The m_ old renderer.
        /// </summary>
        [SerializeField]
        private Renderer m_OldRenderer;

        /// <summary>
        /// The m_ new renderer.
        /// </summary>
        [SerializeField]
        private Renderer m_NewRenderer;

        /// <summary>
        /// The m_ new renderer glow.
        /// </summary>
        [SerializeField]
        private Renderer m_NewRendererGlow;

        /// <summary>
        /// The m_ old rt.
        /// </summary>
        private RenderTexture m_OldRT;

        /// <summary>
        /// The m_ new rt.
        /// </summary>
        private RenderTexture m_NewRT;

        /// <summary>
        /// The m_ new glow rt.
        /// </summary>
        private RenderTexture m_NewGlowRT;

        /// <summary>
        /// The m_ just upgraded.
        /// </summary>
        private bool m_JustUpgraded;

        /// <summary>
        /// The m_ payoff clothing.
        /// </summary>
        private List<Renderer> m_PayoffClothing = new List<Renderer>();

        /// <summary>
        /// The m_ temp color.
        /// </summary>
        private Color m_TempColor;

        /// <summary>
        /// The m_ temp alpha.
        /// </summary>
        private float m_TempAlpha;

        /// <summary>
        /// Raises the destroy event.
        /// </summary>
        private void OnDestroy()
        {
            // Releases the three screenshot textures made by TakeClothesScreenshot; they are
            // passed by ref so the helper can update the fields.
            CameraUtilities.ReleaseRenderTexture(ref m_OldRT);
            CameraUtilities.ReleaseRenderTexture(ref m_NewRT);
            CameraUtilities.ReleaseRenderTexture(ref m_NewGlowRT);
        }

        /// <summary>
        /// Initialize the specified assetController.
        /// </summary>
        /// <param name="assetController">Asset controller.</param>
        public override void Initialize(AssetController assetController)
        {
            // The base Initialize already refreshes the visual, so the mannequin is dressed before
            // the shadow is switched on.
            base.Initialize(assetController);

            if (m_Mannequin != null)
            {
                m_Mannequin.PartCache.EnableShadow(CharacterPartCache.SHADOW_CIRCLE);
            }
        }

        /// <summary>
        /// Applies the visual.
        /// </summary>
        public override void ApplyVisual()
        {
            base.ApplyVisual();

            if (m_Mannequin == null)
            {
                TelraTia.Debug.LogError("BoutiqueUpgrades", "No mannequin was linked.");
                return;
            }

            CharacterGeneration.SetMannequin(m_Mannequin.PartCache, m_ColorRamp);
            m_Mannequin.AnimationComponent.PlayAnimation(CharacterAnimationComponent.eAnimation.MANNEQUIIN);

            // The snapshot quads stay hidden outside the upgrade sequence. SetupUpgrade and
            // StartUpgradeAnimation turn them back on.
            this.m_OldRenderer.enabled = false;
            this.m_NewRenderer.enabled = false;
            this.m_NewRendererGlow.enabled = false;

            if (this.m_CurrentInfo != null)
            {
                // The mannequin wears the most recent clothing reward. Once that outfit is on,
                // OnOldClothesLoaded renders it as the "before" snapshot.
                ClothingRewardData data = FameManager.Instance.GetLastRewardOfType<ClothingRewardData>();
                FameManager.Instance.UpdateMannequinClothes(data);
                SetClothes(this.OnOldClothesLoaded);
            }
        }

        /// <summary>
        /// Setups the upgrade.
        /// </summary>
        public override void SetupUpgrade()
        {
            base.SetupUpgrade();

            // The old snapshot is taken again from the mannequin as it is now, before it is
            // redressed. The flag is set before redressing, so the RefreshVisual that follows
            // keeps this state.
            this.OnOldClothesLoaded();

            m_JustUpgraded = true;

            // If the next payoff reward is not clothing, the cast gives null and
            // UpdateMannequinClothes receives null.
            ClothingRewardData data = FameManager.Instance.NextPayoffReward as ClothingRewardData;
            FameManager.Instance.UpdateMannequinClothes(data);
            SetClothes(this.OnNewClothesLoaded);
        }

        /// <summary>
        /// Refreshs the visual.
        /// </summary>
        public override void RefreshVisual()
        {
            // Only the first refresh after SetupUpgrade is swallowed, so the new outfit and its
            // snapshots survive until the animation; later refreshes rebuild through the base
            // class.
            if (m_JustUpgraded)
            {
                m_JustUpgraded = false;
            }
            else
            {
                base.RefreshVisual();
            }
        }

        /// <summary>
        /// Starts the upgrade animation.
        /// </summary>
        protected override void StartUpgradeAnimation()
        {
            base.StartUpgradeAnimation();

            // All three snapshots start fully opaque with _Ratio at 1, which replaces the _Ratio
            // of 0 that OnNewClothesLoaded gave the old snapshot.
            this.ModifyPayoffRenderer(this.m_OldRenderer, 1f, 1f);
            this.ModifyPayoffRenderer(this.m_NewRenderer, 1f, 1f);
            this.ModifyPayoffRenderer(this.m_NewRendererGlow, 1f, 1f);

            this.m_OldRenderer.enabled = true;
            this.m_NewRenderer.enabled = true;
            this.m_NewRendererGlow.enabled = true;
        }

        /// <summary>
        /// Updates the upgrade animation.
        /// </summary>
        /// <param name="ratio">Ratio.</param>
        protected override void UpdateUpgradeAnimation(float ratio)
        {
            base.UpdateUpgradeAnimation(ratio);

            // The switch happens once, at half time: the old snapshot is hidden and the real
            // payoff clothing appears under the fading new snapshot.
            if (ratio >= 0.5f && this.m_OldRenderer.enabled)
            {
                this.m_OldRenderer.enabled = false;

                foreach(Renderer rend in this.m_PayoffClothing)
                {
                    rend.enabled = true;
                }
            }

            if (this.m_OldRenderer.enabled)
            {
                // The old snapshot fades out over the first half; for example, a ratio of 0.25
                // gives an alpha of 1 - 0.5 = 0.5.
                m_TempAlpha = 1f - (2f * ratio);
                ModifyPayoffRenderer(this.m_OldRenderer, m_TempAlpha, 1f);
            }

            // The new snapshot and its glow stay opaque until half time, then fade out; for
            // example, a ratio of 0.75 gives an alpha of 1 - 0.5 = 0.5, and a ratio of 1 gives 0.
            m_TempAlpha = (ratio < 0.5f) ? 1f : 1f - ((ratio - 0.5f) * 2);
            this.ModifyPayoffRenderer(this.m_NewRenderer, m_TempAlpha, 1f);
            this.ModifyPayoffRenderer(this.m_NewRendererGlow, m_TempAlpha, 1f);
        }

        /// <summary>
        /// Called when [upgrade animation done].
        /// </summary>
        protected override void OnUpgradeAnimationDone()
        {
            base.OnUpgradeAnimationDone();

            this.m_OldRenderer.enabled = false;
            this.m_NewRenderer.enabled = false;
            this.m_NewRendererGlow.enabled = false;

            // With the snapshots gone, the mannequin's clothing is refreshed so the real payoff
            // outfit is what remains on screen.
            CharacterDressUp.Instance.RefreshCharacterClothing(this.m_Mannequin.PartCache, false, null);
        }

        /// <summary>
        /// Sets the clothes.
        /// </summary>
        /// <param name="onClothesLoaded">On clothes loaded.</param>
        private void SetClothes(System.Action onClothesLoaded)
        {
            List<ClothingWrapper> clothes = FameManager.Instance.MannequinClothes;

            // With a null or empty list, the callback runs at once instead of waiting for a
            // clothing load.
            if ((clothes != null) && (clothes.Count > 0))
            {
                ClothingData data = null;
                System.Action onClothing = null;

                for (int i = 0; i < clothes.Count; i++)
                {
                    data = CatalogueManager.Instance.GetClothingData(clothes[i].ClothingCategory, clothes[i].ClothingId);

                    if (data != null)
                    {
                        // onClothing stays null for every entry except the last, so only the last
                        // PutOnClothing call carries the caller's callback.
                        if (i == (clothes.Count - 1))
                        {
                            onClothing = onClothesLoaded;
                        }

                        CharacterDressUp.Instance.PutOnClothing(this.m_Mannequin.PartCache, data, false, onClothing);
                    }
                }
            }
            else
            {
                if (onClothesLoaded != null)
                {
                    onClothesLoaded();
                }
            }
        }

        /// <summary>
        /// Ons the old clothes loaded.
        /// </summary>
        private void OnOldClothesLoaded()
        {
            CharacterDressUp.Instance.StickerMaskPool.ForceRefresh();
            // The old snapshot includes stickers; the new snapshots below leave them out.
            List<Renderer> renderers = this.GetClothingRenderers(true);
            this.TakeClothesScreenshot(ref this.m_OldRT, "OldClothes", this.m_ScreenshotCamera, renderers, this.m_OldRenderer);
        }

        /// <summary>
        /// Ons the new clothes loaded.
        /// </summary>
        private void OnNewClothesLoaded()
        {
            // The list is kept because UpdateUpgradeAnimation turns these renderers back on at
            // half time.
            this.m_PayoffClothing = this.GetClothingRenderers(false);
            this.TakeClothesScreenshot(ref this.m_NewRT, "NewClothes", this.m_ScreenshotCamera, this.m_PayoffClothing, this.m_NewRenderer);
            this.TakeClothesScreenshot(ref this.m_NewGlowRT, "NewClothesGlow", this.m_BlurCamera, this.m_PayoffClothing, this.m_NewRendererGlow);

            // Old snapshot shown at full alpha with _Ratio 0, while the new quads wait hidden;
            // this is the resting state before StartUpgradeAnimation.
            this.ModifyPayoffRenderer(this.m_OldRenderer, 1f, 0f);
            this.m_OldRenderer.enabled = true;
            this.m_NewRenderer.enabled = false;
            this.m_NewRendererGlow.enabled = false;

            // Hide payoff clothes
            foreach (Renderer rend in this.m_PayoffClothing)
            {
                rend.enabled = false;
            }

            CharacterDressUp.Instance.ResetHiddenSprites(this.m_Mannequin.PartCache);
        }

        /// <summary>
        /// Gets the clothing renderers.
        /// </summary>
        /// <returns>The clothing renderers.</returns>
        /// <param name="getStickers">If set to <c>true</c> get stickers.</param>
        private List<Renderer> GetClothingRenderers(bool getStickers = true)
        {
            List<Renderer> renderers = new List<Renderer>();

            // Collects greyscale and non-greyscale sprites only for anchors that have atlas data,
            // and underwear pieces only if their renderer is currently enabled.
            foreach (sClothingTypeData typeData in this.m_Mannequin.PartCache.ClothingCache.Values)
            {
                foreach (sClothingAnchorData anchor in typeData.Anchors)
                {
                    if (anchor.m_GreyscaleSprite.AtlasData != null)
                    {
                        renderers.Add(anchor.m_GreyscaleSprite.MeshRenderer);
                    }

                    if (anchor.m_NonGreyscaleSprite.AtlasData != null)
                    {
                        renderers.Add(anchor.m_NonGreyscaleSprite.MeshRenderer);
                    }
                }
            }

            foreach (sVariationData data in this.m_Mannequin.PartCache.UnderwearCache.Values)
            {
                foreach (LandanoAnimationCurveSprite sprite in data.VariationPieces)
                {
                    if (sprite.MeshRenderer.enabled)
                    {
                        renderers.Add(sprite.MeshRenderer);
                    }
                }
            }

            if (getStickers)
            {
                foreach (List<AtlasSprite> stickers in this.m_Mannequin.PartCache.CharacterDecorations.Values)
                {
                    foreach (AtlasSprite sticker in stickers)
                    {
                        if (sticker.MeshRenderer != null)
                        {
                            renderers.Add(sticker.MeshRenderer);
                        }
                    }
                }
            }

            return renderers;
        }

        /// <summary>
        /// Takes the clothes screenshot.
        /// </summary>
        /// <param name="rt">Rt.</param>
        /// <param name="rtName">Rt name.</param>
        /// <param name="camera">Camera.</param>
        /// <param name="clothingRenderers">Clothing renderers.</param>
        /// <param name="targetRenderer">Target renderer.</param>
        /// <param name="oversize">If set to <c>true</c> oversize.</param>
        private void TakeClothesScreenshot(ref RenderTexture rt, string rtName, Camera camera, List<Renderer> clothingRenderers, Renderer targetRenderer, bool oversize = false)
        {
            // Renders the given renderers on the "Screenshot" layer through the given camera into
            // rt, and shows the result on targetRenderer.
            CameraUtilityParams cameraParams = new CameraUtilityParams(camera, rtName);
            cameraParams.Renderers = clothingRenderers;
            cameraParams.Layer = LayerMask.NameToLayer("Screenshot");
            cameraParams.TargetRenderer = targetRenderer;

            // With oversize, both the capture bounds and the result are scaled by 1.05. Every call
            // in this class leaves oversize false.
            if (oversize)
            {
                cameraParams.BoundsMultiplier = 1.05f;
                cameraParams.ResultMultiplier = 1.05f;
            }

            CameraUtilities.TakeScreenshot(ref rt, cameraParams);
        }

        /// <summary>
        /// Modifies the payoff renderer.
        /// </summary>
        /// <param name="renderer">Renderer.</param>
        /// <param name="alpha">Alpha.</param>
        /// <param name="ratio">Ratio.</param>
        private void ModifyPayoffRenderer(Renderer renderer, float alpha, float ratio)
        {
            // Renderer.material gives this renderer its own material instance, so the alpha and
            // _Ratio changes leave the shared material untouched.
            m_TempColor = renderer.material.color;
            m_TempColor.a = alpha;
            renderer.material.color = m_TempColor;
            renderer.material.SetFloat("_Ratio", ratio);
        }
    }
}
