/*
 * Static coroutine helpers that fade or recolour renderer materials, atlas sprites, TextMeshPro
 * text and TextMesh text over time, each meant to be run with StartCoroutine. They share one
 * pattern. Each may first wait out a delay and records start and end colours. It then sets the
 * value for ratio t each frame, yields, and advances t by deltaTime divided by the duration until
 * t reaches 1. Finally it snaps to the end value and calls an optional callback. A duration of
 * zero or less skips the loop and applies the end value at once. Material fades go through the
 * private AdjustColor overloads, which lerp a dictionary of start and end colour pairs.
 */
using TMPro;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace NorleRia.Utilities
{
	public static class FadeUtilities
	{
	    /// <summary>
	    /// Shader colour property whose alpha the TextMeshPro fades move along with the text
	    /// colour.
	    /// </summary>
	    private const string SHADER_PROPERTY_UNDERLAY_COLOR = "_UnderlayColor";

        #region ColorSwap

        /// <summary>
        /// Changes all four channels, alpha included, from the material's current colour to
        /// targetColor. If the renderer is null or its material lacks _Color, the coroutine ends at
        /// once and the callback is not called.
        /// </summary>
        public static IEnumerator ColorSwap(Renderer renderer, Color targetColor, float timeForSwap, Action onColorSwapComplete = null)
        {
            //Make sure the renderer isn't null, and it has a color property
            if (renderer != null && renderer.material.HasProperty("_Color"))
            {
                if (timeForSwap > 0)
                {
                    Color rendererColor = renderer.material.color;

                    float t = 0f;
                    // Example: timeForSwap 0.5 at deltaTime 0.1 applies t = 0, 0.2, 0.4, 0.6 and
                    // 0.8 on successive frames; when t reaches 1 the loop ends and the next line
                    // sets the exact target in that same frame.
                    while (t < 1f)
                    {
                        AdjustColor(renderer.material, rendererColor, targetColor, t);
                        yield return null;
                        t += Time.deltaTime / timeForSwap;
                    }
                }

                renderer.material.color = targetColor;

                if (onColorSwapComplete != null)
                {
                    onColorSwapComplete();
                }
            }
        }

        /// <summary>
        /// Unlike the single version, this one runs the callback even when nothing was swapped,
        /// including for an empty list; a null list throws on Count. Null entries are skipped.
        /// </summary>
        public static IEnumerator ColorSwap(List<Renderer> renderers, Color targetColor, float timeForSwap, Action onColorSwapComplete = null)
        {
            if (renderers.Count > 0)
            {
                //This is here to stop the same materials colors being changed multiple times with multiple targetAlphas
                Dictionary<Material, Color[]> coloredMaterials = new Dictionary<Material, Color[]>();

                for (int i = 0; i < renderers.Count; i++)
                {
                    //Make sure the renderer isn't null, and it has a color property also that the material hasn't already been added
                    if (renderers[i] != null && renderers[i].material.HasProperty("_Color") && !coloredMaterials.ContainsKey(renderers[i].material))
                    {
                        // Each entry is a pair, with index 0 the colour to start from and index 1
                        // the colour to end on, as AdjustColor expects.
                        coloredMaterials.Add(renderers[i].material, new Color[] { renderers[i].material.color, targetColor });
                    }
                }

                // The keys are copied once so every per-frame pass walks the same fixed order.
                IList<Material> materialKeys = new List<Material>(coloredMaterials.Keys).AsReadOnly();

                if (timeForSwap > 0)
                {
                    float t = 0f;
                    while (t < 1f)
                    {
                        AdjustColor(materialKeys, coloredMaterials, t);
                        yield return null;
                        t += Time.deltaTime / timeForSwap;
                    }
                }

                //To ensure they all end up at the target color
                for (int i = 0; i < materialKeys.Count; i++)
                {
                    materialKeys[i].color = coloredMaterials[materialKeys[i]][1];
                }
            }

            if (onColorSwapComplete != null)
            {
                onColorSwapComplete();
            }
        }
	    #endregion

        #region Renderer

        /// <summary>
        /// Fades alpha only. RGB comes from the material as read after the delay, so colour changes
        /// made during the delay are kept.
        /// </summary>
        public static IEnumerator FadeRenderer(Renderer renderer, float targetAlpha, float fadeTime, Action onFadeComplete = null, float delay = 0f)
	    {
            //Make sure the renderer isn't null, and it has a color property
	        if (renderer != null && renderer.material.HasProperty("_Color"))
	        {
                //Check for if the target fade should be delayed
	            if (delay > 0)
	            {
	                // The delay adds up frame time, so it ends on the first frame at or past delay
	                // seconds.
	                for (float t = 0f; t < delay; t += Time.deltaTime)
	                {
	                    yield return null;
	                }
	            }

                Color rendererColor = renderer.material.color;
                Color targetColor = rendererColor;
                targetColor.a = targetAlpha;

	            if (fadeTime > 0)
	            {
                    float t = 0f;
	                while (t < 1f)
	                {
	                    AdjustColor(renderer.material, rendererColor, targetColor, t);
	                    yield return null;
	                    t += Time.deltaTime / fadeTime;
	                }
	            }

                renderer.material.color = targetColor;

	            if (onFadeComplete != null)
	            {
	                onFadeComplete();
	            }
	        }
	    }

        /// <summary>
        /// Colours are read after the delay, null entries are skipped, and the callback fires even
        /// when the list is empty.
        /// </summary>
        public static IEnumerator FadeRenderer(List<Renderer> renderers, float targetAlpha, float fadeTime, Action onFadeComplete = null, float delay = 0)
	    {
	        if (renderers.Count > 0)
	        {
                //Check for if the target fade should be delayed
	            if (delay > 0)
	            {
	                for (float t = 0f; t < delay; t += Time.deltaTime)
	                {
	                    yield return null;
	                }
	            }

                //This is here to stop the same materials colors being changed multiple times with multiple targetAlphas
                Dictionary<Material, Color[]> coloredMaterials = new Dictionary<Material, Color[]>();
                Color targetColor = Color.white;

                for (int i = 0; i < renderers.Count; i++)
                {
                    if (renderers[i] != null)
                    {
                        //Make sure the renderer isn't null, and it has a color property also that the material hasn't already been added
                        if (!coloredMaterials.ContainsKey(renderers[i].material) && renderers[i].material.HasProperty("_Color"))
                        {
                            // targetColor is rebuilt for each material, so each keeps its own RGB
                            // and only its alpha moves to targetAlpha.
                            targetColor = renderers[i].material.color;
                            targetColor.a = targetAlpha;
                            coloredMaterials.Add(renderers[i].material, new Color[] { renderers[i].material.color, targetColor });
                        }

                        //Here is used for if the renderer is a ParticleSystem then fade its trail material too
                        if (renderers[i] is ParticleSystemRenderer)
                        {
                            // trailMaterial is separate from the renderer's material, so it gets
                            // its own dictionary entry and fades alongside it.
                            ParticleSystemRenderer particleSystemRenderer = renderers[i] as ParticleSystemRenderer;
                            if (particleSystemRenderer.trailMaterial != null && !coloredMaterials.ContainsKey(particleSystemRenderer.trailMaterial) && particleSystemRenderer.trailMaterial.HasProperty("_Color"))
                            {
                                targetColor = particleSystemRenderer.trailMaterial.color;
                                targetColor.a = targetAlpha;
                                coloredMaterials.Add(particleSystemRenderer.trailMaterial, new Color[] { particleSystemRenderer.trailMaterial.color, targetColor });
                            }
                        }
                    }
                }

	            IList<Material> materialKeys = new List<Material>(coloredMaterials.Keys).AsReadOnly();

                if (fadeTime > 0)
	            {
                    float t = 0f;
	                while (t < 1f)
	                {
	                    AdjustColor(materialKeys, coloredMaterials, t);
	                    yield return null;
	                    t += Time.deltaTime / fadeTime;
	                }
	            }

                //To ensure they all end up at the target color
	            for (int i = 0; i < materialKeys.Count; i++)
	            {
	                materialKeys[i].color = coloredMaterials[materialKeys[i]][1];
	            }
	        }

	        if (onFadeComplete != null)
	        {
	            onFadeComplete();
	        }
	    }

        /// <summary>
        /// Fades materials in from alpha 0 to their current colour. The first AdjustColor call at t
        /// = 0 runs before the first yield, so the objects turn transparent on the first frame
        /// rather than showing at full opacity. Entries are read without a null check, so they must
        /// be non-null.
        /// </summary>
        public static IEnumerator FadeInRenderer(List<Renderer> renderers, float timeForFade, Action onFadeComplete = null)
        {
            if (renderers.Count > 0)
            {
                //This is here to stop the same materials colors being changed multiple times with multiple targetAlphas
                Dictionary<Material, Color[]> coloredMaterials = new Dictionary<Material, Color[]>();
                Color startColor = Color.white;

	            for (int i = 0; i < renderers.Count; i++)
	            {
	                //Make sure the material has a color property and hasn't already been added
	                if (!coloredMaterials.ContainsKey(renderers[i].material) && renderers[i].material.HasProperty("_Color"))
	                {
	                    startColor = renderers[i].material.color;
	                    startColor.a = 0;
	                    // The pair is the reverse of FadeRenderer's: the start is the current
	                    // colour with alpha 0, and the end is the current colour unchanged.
	                    coloredMaterials.Add(renderers[i].material, new Color[] { startColor, renderers[i].material.color });
	                }

	                //Here is used for if the renderer is a ParticleSystem then fade its trail material too
	                if (renderers[i] is ParticleSystemRenderer)
	                {
	                    ParticleSystemRenderer particleSystemRenderer = renderers[i] as ParticleSystemRenderer;
	                    if (particleSystemRenderer.trailMaterial != null && !coloredMaterials.ContainsKey(particleSystemRenderer.trailMaterial) && particleSystemRenderer.trailMaterial.HasProperty("_Color"))
	                    {
	                        startColor = particleSystemRenderer.trailMaterial.color;
	                        startColor.a = 0;
	                        coloredMaterials.Add(particleSystemRenderer.trailMaterial, new Color[] { startColor, particleSystemRenderer.trailMaterial.color });
	                    }
	                }
	            }

	            IList<Material> materialKeys = new List<Material>(coloredMaterials.Keys).AsReadOnly();

	            // With timeForFade zero or less, the materials jump straight to their current
	            // colours, which leaves them unchanged.
	            if (timeForFade > 0)
	            {
	                float t = 0f;
	                while (t < 1f)
	                {
	                    AdjustColor(materialKeys, coloredMaterials, t);
	                    yield return null;
	                    t += Time.deltaTime / timeForFade;
	                }
	            }

	            //To ensure they all end up at their standard color
	            for (int i = 0; i < materialKeys.Count; i++)
	            {
	                materialKeys[i].color = coloredMaterials[materialKeys[i]][1];
	            }
	        }

	        if (onFadeComplete != null)
	        {
	            onFadeComplete();
	        }
	    }

	    /// <summary>
	    /// Sets alpha at once, with no coroutine; the single overload skips null entries.
	    /// </summary>
	    public static void SetRendererAlpha(List<Renderer> renderers, float targetAlpha, bool useSharedMaterial = false)
	    {
            for (int i = 0; i < renderers.Count; i++)
            {
                SetRendererAlpha(renderers[i], targetAlpha, useSharedMaterial);
            }
	    }

        public static void SetRendererAlpha(Renderer renderer, float targetAlpha, bool useSharedMaterial = false)
        {
            if (renderer != null)
            {
                Color tempColor = Color.white;

                // sharedMaterial is the material asset that other renderers may also use, so
                // changing it affects all of them, while material is this renderer's own instance.
                // A material without _Color is left untouched.
                if(useSharedMaterial && renderer.sharedMaterial.HasProperty("_Color"))
                {
                    tempColor = renderer.sharedMaterial.color;
                    tempColor.a = targetAlpha;
                    renderer.sharedMaterial.color = tempColor;
                }
                else if(!useSharedMaterial && renderer.material.HasProperty("_Color"))
                {
                    tempColor = renderer.material.color;
                    tempColor.a = targetAlpha;
                    renderer.material.color = tempColor;
                }
            }
        }

        #endregion

        #region Landano Sprites

        /// <summary>
        /// Alpha only, with RGB kept from the colour read after the delay. The callback fires even
        /// when atlasSprite is null.
        /// </summary>
        public static IEnumerator FadeAtlasSprite(AtlasSprite atlasSprite, float targetAlpha, float fadeTime, Action onFadeComplete = null, float delay = 0)
	    {
	        if (atlasSprite != null)
	        {
	            //Check for if the target fade should be delayed
	            if (delay > 0)
	            {
	                // Same frame-time delay as the renderer fades; the sprite's colour is read
	                // only after it ends.
	                for (float t = 0f; t < delay; t += Time.deltaTime)
	                {
	                    yield return null;
	                }
	            }

	            Color startColor = atlasSprite.color;
	            Color endColor = startColor;
	            endColor.a = targetAlpha;

	            if (fadeTime > 0)
	            {
	                float t = 0f;
	                while (t < 1f)
	                {
	                    atlasSprite.color = Color.Lerp(startColor, endColor, t);
	                    yield return null;
	                    t += Time.deltaTime / fadeTime;
	                }
	            }

	            atlasSprite.color = endColor;
	        }

	        if (onFadeComplete != null)
	        {
	            onFadeComplete();
	        }
	    }

        /// <summary>
        /// Starting colours are recorded before the delay, unlike in FadeAtlasSprite. A sprite
        /// listed twice makes Dictionary.Add throw. The callback fires even for a null or empty
        /// list.
        /// </summary>
        public static IEnumerator FadeAtlasSprites(List<AtlasSprite> atlasSprites, float targetAlpha, float fadeTime, Action onFadeComplete = null, float delay = 0)
        {
            if (atlasSprites != null && atlasSprites.Count > 0)
            {
                Dictionary<AtlasSprite, Color> colorDictionary = new Dictionary<AtlasSprite, Color>();

                for (int i = 0; i < atlasSprites.Count; i++)
                {
                    colorDictionary.Add(atlasSprites[i], atlasSprites[i].color);
                }

                //Check for if the target fade should be delayed
                if (delay > 0)
                {
                    for (float t = 0f; t < delay; t += Time.deltaTime)
                    {
                        yield return null;
                    }
                }

                Color tempColor = Color.white;
                if (fadeTime > 0)
                {
                    float t = 0f;
                    while (t < 1f)
                    {
                        // The lerp target is rebuilt each frame from the sprite's current colour
                        // with alpha set to targetAlpha, while the start stays the recorded
                        // colour.
                        for (int i = 0; i < atlasSprites.Count; i++)
                        {
                            tempColor = atlasSprites[i].color;
                            tempColor.a = targetAlpha;
                            atlasSprites[i].color = Color.Lerp(colorDictionary[atlasSprites[i]], tempColor, t);
                        }
                        yield return null;
                        t += Time.deltaTime / fadeTime;
                    }
                }

                for (int i = 0; i < atlasSprites.Count; i++)
	            {
                    // The end colour uses the recorded RGB, so RGB changes made elsewhere during
                    // the fade are overwritten here.
                    tempColor = colorDictionary[atlasSprites[i]];
                    tempColor.a = targetAlpha;
	                atlasSprites[i].color = tempColor;
	            }
            }

            if (onFadeComplete != null)
            {
                onFadeComplete();
            }
        }

        #endregion

        #region TextMeshPro

        /// <summary>
        /// Fades the text colour's alpha and the underlay colour's alpha together to the same
        /// targetAlpha, keeping the RGB of both. Start values are read once, and the callback fires
        /// only when tmp is not null.
        /// </summary>
        public static IEnumerator FadeTextMeshPro(TextMeshPro tmp, float targetAlpha, float fadeTime, Action onDone = null)
        {
            if (tmp != null)
            {
                Color baseColor = tmp.color;
                Color underlayColor = tmp.fontMaterial.GetColor(SHADER_PROPERTY_UNDERLAY_COLOR);
                Color tempColor = Color.white;

                if (fadeTime > 0)
                {
                    float t = 0f;
                    while (t < 1f)
                    {
                        tempColor = baseColor;
                        // Example: base alpha 1, target 0, fadeTime 1 and deltaTime 0.25 give
                        // alphas 1, 0.75, 0.5 and 0.25, then the lines after the loop set 0.
                        tempColor.a = Mathf.Lerp(baseColor.a, targetAlpha, t);
                        tmp.color = tempColor;

                        tempColor = underlayColor;
                        tempColor.a = Mathf.Lerp(underlayColor.a, targetAlpha, t);
                        tmp.material.SetColor(SHADER_PROPERTY_UNDERLAY_COLOR, tempColor);

                        yield return null;
                        t += Time.deltaTime / fadeTime;
                    }
                }

                //This ensures it always ends up at the target, because the above lerp doesn't get a value of 1 within the while loop
                tempColor = baseColor;
                tempColor.a = targetAlpha;
                tmp.color = tempColor;

                //This ensures it always ends up at the target, because the above lerp doesn't get a value of 1 within the while loop
                tempColor = underlayColor;
                tempColor.a = targetAlpha;
                tmp.material.SetColor(SHADER_PROPERTY_UNDERLAY_COLOR, tempColor);

                if (onDone != null)
                {
                    onDone();
                }
            }
        }

        /// <summary>
        /// baseColors and underlayColors line up with tmps by index, so the list must keep its size
        /// and order while the coroutine runs. Every entry must be non-null, and the callback fires
        /// only for a non-empty list.
        /// </summary>
        public static IEnumerator FadeTextMeshPro(List<TextMeshPro> tmps, float targetAlpha, float fadeTime, Action onDone = null)
        {
            if (tmps != null && tmps.Count > 0)
            {
                List<Color> baseColors = new List<Color>();
                List<Color> underlayColors = new List<Color>();

                for (int i = 0; i < tmps.Count; i++)
                {
                    baseColors.Add(tmps[i].color);
                    underlayColors.Add(tmps[i].fontMaterial.GetColor(SHADER_PROPERTY_UNDERLAY_COLOR));
                }

                Color tempColor = Color.white;

                if (fadeTime > 0)
                {
                    float t = 0f;
                    while (t < 1f)
                    {
                        for (int i = 0; i < tmps.Count; i++)
                        {
                            tempColor = baseColors[i];
                            tempColor.a = Mathf.Lerp(baseColors[i].a, targetAlpha, t);
                            tmps[i].color = tempColor;

                            tempColor = underlayColors[i];
                            tempColor.a = Mathf.Lerp(underlayColors[i].a, targetAlpha, t);
                            tmps[i].material.SetColor(SHADER_PROPERTY_UNDERLAY_COLOR, tempColor);
                        }

                        yield return null;
                        t += Time.deltaTime / fadeTime;
                    }
                }

                //This ensures it always ends up at the target, because the above lerp doesn't get a value of 1 within the while loop
                for (int i = 0; i < tmps.Count; i++)
                {
                    tempColor = baseColors[i];
                    tempColor.a = targetAlpha;
                    tmps[i].color = tempColor;

                    tempColor = underlayColors[i];
                    tempColor.a = targetAlpha;
                    tmps[i].material.SetColor(SHADER_PROPERTY_UNDERLAY_COLOR, tempColor);
                }

                if (onDone != null)
                {
                    onDone();
                }
            }
        }

        #endregion

        #region TextMesh

        /// <summary>
        /// Fades alpha only. RGB is read again from each text every frame, so colour changes made
        /// elsewhere during the fade are kept. The callback fires only for a non-empty list.
        /// </summary>
        public static IEnumerator FadeTextMesh(List<TextMesh> texts, float targetAlpha, float fadeTime, Action onFadeComplete = null, float delay = 0)
        {
            if (texts != null && texts.Count > 0)
            {
                if (delay > 0)
                {
	                // The delay is tracked as a 0-to-1 ratio of the delay time and ends on the
	                // first frame after delay seconds have passed.
	                float t = 0f;
	                while (t < 1f)
	                {
	                    yield return null;
	                    t += Time.deltaTime / delay;
	                }
                }

                List<float> startAlphas = new List<float>();
                for (int i = 0; i < texts.Count; i++)
                {
                    // Start alphas are read after the delay and kept by index, matching texts.
                    startAlphas.Add(texts[i].color.a);
                }

                Color textColor = Color.white;
                if (fadeTime > 0)
                {
                    float t = 0f;
                    while (t < 1f)
                    {
                        for (int i = 0; i < texts.Count; i++)
                        {
                            textColor = texts[i].color;
                            // t stays below 1 inside the loop, so the unclamped lerp stays between
                            // the start and target alpha.
                            textColor.a = Mathf.LerpUnclamped(startAlphas[i], targetAlpha, t);
                            texts[i].color = textColor;
                        }
                        yield return null;
                        t += Time.deltaTime / fadeTime;
                    }
                }

                for (int i = 0; i < texts.Count; i++)
                {
                    textColor = texts[i].color;
                    textColor.a = targetAlpha;
                    texts[i].color = textColor;
                }

                if (onFadeComplete != null)
                {
                    onFadeComplete();
                }
            }
        }

        /// <summary>
        /// RGB is captured once after the delay and written every frame, so colour changes made
        /// elsewhere during the fade are overwritten. The callback fires even when textMesh is
        /// null.
        /// </summary>
        public static IEnumerator FadeTextMesh(TextMesh textMesh, float targetAlpha, float fadeTime, Action onFadeComplete = null, float delay = 0)
        {
            if (textMesh != null)
            {
                if (delay > 0)
                {
	                float t = 0f;
	                while (t < 1f)
	                {
	                    yield return null;
	                    t += Time.deltaTime / delay;
	                }
                }

                Color textColor = textMesh.color;
                float startAlpha = textColor.a;

                if (fadeTime > 0)
                {
                    float t = 0f;
                    while (t < 1f)
                    {
                        textColor.a = Mathf.Lerp(startAlpha, targetAlpha, t);
                        textMesh.color = textColor;
                        yield return null;
                        t += Time.deltaTime / fadeTime;
                    }
                }

                textColor.a = targetAlpha;
                textMesh.color = textColor;
            }

            if (onFadeComplete != null)
            {
                onFadeComplete();
            }
        }

        /// <summary>
        /// Fades the alpha of the TextOutline's main TextMesh and of the materials on every
        /// Renderer on it and its children to targetAlpha. RefreshText is called each frame of the
        /// fade. The callback fires only when text is not null.
        /// </summary>
        public static IEnumerator FadeOutlineText(TextOutline text, float targetAlpha, float fadeTime, Action onFadeComplete = null, float delay = 0)
        {
            if (text != null)
            {
                if (delay > 0)
                {
	                float t = 0f;
	                while (t < 1f)
	                {
	                    yield return null;
	                    t += Time.deltaTime / delay;
	                }
                }

                Color outlineColor = text.OutlineColor;
                TextMesh textMesh = text.Text;
                List<Renderer> renderers = new List<Renderer>();
                // GetComponentsInChildren also returns components on the object itself, so its own
                // renderers are included.
                renderers.AddRange(text.GetComponentsInChildren<Renderer>());

                Color textColor = textMesh.color;
                float startAlpha = textColor.a;

                //This is here to stop the same materials colors being changed multiple times with multiple targetAlphas
                Dictionary<Material, Color[]> coloredMaterials = new Dictionary<Material, Color[]>();
                Color targetColor = Color.white;

                for (int i = 0; i < renderers.Count; i++)
                {
                    //Make sure the renderer isn't null, and it has a color property also that the material hasn't already been added
                    if (renderers[i] != null && !coloredMaterials.ContainsKey(renderers[i].material) && renderers[i].material.HasProperty("_Color"))
                    {
                        targetColor = renderers[i].material.color;
                        targetColor.a = targetAlpha;
                        coloredMaterials.Add(renderers[i].material, new Color[] { renderers[i].material.color, targetColor });
                    }
                }

                IList<Material> materialKeys = new List<Material>(coloredMaterials.Keys).AsReadOnly();

                if (fadeTime > 0)
                {
                    float t = 0f;
                    while (t < 1f)
                    {
                        textColor.a = Mathf.Lerp(startAlpha, targetAlpha, t);
                        textMesh.color = textColor;
                        AdjustColor(materialKeys, coloredMaterials, t);
                        // RefreshText runs after the text colour and the materials have both
                        // changed, so it sees this frame's values.
                        text.RefreshText();
                        yield return null;
                        t += Time.deltaTime / fadeTime;
                    }
                }

                textColor.a = targetAlpha;
                textMesh.color = textColor;

                //This ensures it always ends up at the target alpha
                for (int i = 0; i < materialKeys.Count; i++)
                {
                    materialKeys[i].color = coloredMaterials[materialKeys[i]][1];
                }

                if (onFadeComplete != null)
                {
                    onFadeComplete();
                }
            }
        }

        #endregion

        #region Color Helpers

        /// <summary>
        /// Blends each channel with Mathf.Lerp, which clamps ratio to 0..1, so a ratio outside that
        /// range gives the start or end colour. A null material is ignored.
        /// </summary>
        private static void AdjustColor(Material material, Color originalColor, Color targetColor, float ratio)
        {
            if (material != null)
            {
                Color materialColor = new Color(Mathf.Lerp(originalColor.r, targetColor.r, ratio), Mathf.Lerp(originalColor.g, targetColor.g, ratio), Mathf.Lerp(originalColor.b, targetColor.b, ratio), Mathf.Lerp(originalColor.a, targetColor.a, ratio));
                material.color = materialColor;
            }
        }

        /// <summary>
        /// colors[0] is the start and colors[1] the end of the pair built by the callers.
        /// </summary>
        private static void AdjustColor(Material material, Color[] colors, float ratio)
        {
            if (material != null)
            {
                AdjustColor(material, colors[0], colors[1], ratio);
            }
        }

        /// <summary>
        /// Every key must be in the dictionary; the callers build materialKeys from that same
        /// dictionary.
        /// </summary>
        private static void AdjustColor(IList<Material> materialKeys, Dictionary<Material, Color[]> coloredMaterials, float ratio)
        {
            for(int i =0; i < materialKeys.Count; i++)
            {
                AdjustColor(materialKeys[i], coloredMaterials[materialKeys[i]], ratio);
            }
        }

        #endregion
    }
}
