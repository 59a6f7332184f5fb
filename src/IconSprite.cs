/*
 * Keeps a reference-counted, size-capped cache of icon materials that all instances share.
 * Materials load asynchronously from Resources. While one loads, every waiting sprite hides its
 * renderer and subscribes to a static loaded event. Each sprite retries SetMaterial when the event
 * fires and unsubscribes once it succeeds. Switching, unloading or destroying a sprite moves one
 * count from its previous material path to its current one. When the total texture size passes the
 * cap, zero-count materials are unloaded until it fits again.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// A variant of AtlasSprite, with modifications on when materials are loaded and unloaded
/// </summary>
public class IconSprite : AtlasSprite
{
    /// <summary>
    /// Texture size is measured in units of 512*1024 pixels, so a 1024x1024 texture counts as 2 and
    /// a 2048x2048 texture counts as 8.
    /// </summary>
    const float DIMENSION_PER_MB = 512 * 1024;
    /// <summary>
    /// Once loaded textures sum past 4 units, unused materials start being evicted.
    /// </summary>
    const float MAX_LOADED_TEXTURE_SIZE = 4f; // 4 mb

    /// <summary>
    /// Shared by every instance waiting on a load, and fired once for each completed load.
    /// </summary>
    static System.Action m_OnMaterialLoaded;
    /// <summary>
    /// Cache of loaded materials, keyed by request path. Its keys must match those of
    /// m_MaterialCount, because eviction reads both maps by the same key.
    /// </summary>
    static Dictionary<string, Material> m_LoadedMaterials = new Dictionary<string, Material>();
    /// <summary>
    /// Number of sprites currently showing each cached material. A count of 0 marks a material as
    /// free to unload.
    /// </summary>
    static Dictionary<string, int> m_MaterialCount = new Dictionary<string, int>();
    /// <summary>
    /// Paths with a load in flight, so a second request for the same path does not start a second
    /// coroutine.
    /// </summary>
    static HashSet<string> m_CurrentRequests = new HashSet<string>();
    static float m_CurrentLoadedTextureSize = 0;
    /// <summary>
    /// Path whose count UpdateMaterialCounts decrements.
    /// </summary>
    string m_PreviousMaterialPath;

    protected override void OnDestroy()
    {
        // Unsubscribes first, so the static event never calls back into a destroyed sprite.
        m_OnMaterialLoaded -= OnMaterialLoaded;

        // Records the current path as previous, so the update below releases this sprite's hold on
        // it.
        m_PreviousMaterialPath = m_CurrentMaterialPath;

        base.OnDestroy();

        UpdateMaterialCounts();
        // Evicts every zero-count material, not only enough of them to get back under the cap.
        UnloadUnusedMaterials(forceAll: true);
    }

    public override void Unload(bool resourceUnload = true)
    {
        m_OnMaterialLoaded -= OnMaterialLoaded;

        m_PreviousMaterialPath = m_CurrentMaterialPath;

        // Whatever flag the caller passes, false goes to base, and material release is left to the
        // counts.
        base.Unload(resourceUnload: false);

        UpdateMaterialCounts();

        // disable the renderer as we don't need it 
        // note that if the renderer is disabled, no textures are loaded due to LOD
        MeshRenderer.enabled = false;
    }

    protected override void UpdateMaterial()
    {
        if (Application.isPlaying)
        {
            // Stays hidden until SetMaterial finds the material in the cache, either now or from
            // OnMaterialLoaded.
            MeshRenderer.enabled = false;
            if (!SetMaterial())
            {
                RequestMaterial(m_CurrentSpriteData.material);
            }
        }
        else
        {
            // Editor, let's just let base do its thing since we don't want to deal with coroutines
            base.UpdateMaterial();
        }
    }

    /// <summary>
    /// Returns false on a cache miss. On a hit it moves the count from the old path to the new one
    /// and shows the renderer.
    /// </summary>
    bool SetMaterial()
    {
        if (m_LoadedMaterials.ContainsKey(m_CurrentSpriteData.material))
        {
            m_PreviousMaterialPath = m_CurrentMaterialPath;
            m_CurrentMaterialPath = m_CurrentSpriteData.material;
            UpdateMaterialCounts();

            m_CurrentMaterial = m_LoadedMaterials[m_CurrentSpriteData.material];
            MeshRenderer.enabled = true;
            if (m_UsingOriginalMaterial)
            {
                MeshRenderer.sharedMaterial = m_CurrentMaterial;
            }
            else if (m_CurrentMaterial != null && MeshRenderer.sharedMaterial != null && MeshRenderer.sharedMaterial.mainTexture != m_CurrentMaterial.mainTexture)
            {
                // Without a bundle, MeshRenderer.material gives this renderer its own copy to
                // change. With a bundle, the shared material's texture is changed in place.
                if (SourceBundle == null)
                {
                    MeshRenderer.material.mainTexture = m_CurrentMaterial.mainTexture;
                }
                else
                {
                    MeshRenderer.sharedMaterial.mainTexture = m_CurrentMaterial.mainTexture;
                }
            }

            return true;
        }
        return false;
    }

    void RequestMaterial(string resourcesPath)
    {
        if (SourceBundle == null && AtlasData.SourceBundle == null)
        {
        }
        else
        {
            if (SourceBundle == null)
            {
                SourceBundle = AtlasData.SourceBundle;
            }

            // Bundle-backed requests are keyed by bare file name, so "Icons/Hat.mat" becomes
            // "Hat".
            resourcesPath = Path.GetFileNameWithoutExtension(resourcesPath);
        }

        // Removing before adding keeps this sprite subscribed only once, however many times it
        // asks.
        m_OnMaterialLoaded -= OnMaterialLoaded;
        m_OnMaterialLoaded += OnMaterialLoaded;

        if (!m_CurrentRequests.Contains(resourcesPath))
        {
            // The coroutine runs on FlowManager, so it finishes even if this sprite is destroyed
            // first.
            FlowManager.Instance.StartCoroutine(LoadMaterial(resourcesPath));
        }
    }

    IEnumerator LoadMaterial(string resourcesPath)
    {
        m_CurrentRequests.Add(resourcesPath);
        var materialRequest = Resources.LoadAsync<Material>(resourcesPath);

        while (!materialRequest.isDone)
        {
            yield return null;
        }

        var loadedMaterial = (materialRequest.asset as Material);
        if (loadedMaterial == null)
        {
            // Nothing loaded: the path is no longer in flight, so a later request tries it again.
            m_CurrentRequests.Remove(resourcesPath);
            yield break;
        }
        // The new material counts toward the total before the cap check. It is added to the cache
        // only after eviction, so it cannot evict itself.
        m_CurrentLoadedTextureSize += GetTextureSize(loadedMaterial.mainTexture);

        if (m_CurrentLoadedTextureSize > MAX_LOADED_TEXTURE_SIZE)
        {
            UnloadUnusedMaterials();
        }

        m_LoadedMaterials.Add(resourcesPath, loadedMaterial);
        if (!m_MaterialCount.ContainsKey(resourcesPath))
        {
            // Starts at 0. SetMaterial in each waiting sprite's callback raises it.
            m_MaterialCount.Add(resourcesPath, 0);
        }

        if (m_OnMaterialLoaded != null)
        {
            m_OnMaterialLoaded();
        }

        // Removed only after the callbacks run, so a request made during them does not load the
        // same path again.
        m_CurrentRequests.Remove(resourcesPath);
    }

    private void UnloadUnusedMaterials(bool forceAll = false)
    {
        float unloadedTextureSize;
        // Works on a copy of the keys because entries are removed while looping.
        List<string> keys = new List<string>(m_MaterialCount.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            if (m_MaterialCount[keys[i]] == 0)
            {
                unloadedTextureSize = GetTextureSize(m_LoadedMaterials[keys[i]].mainTexture);
                Resources.UnloadAsset(m_LoadedMaterials[keys[i]]);
                m_LoadedMaterials.Remove(keys[i]);
                m_MaterialCount.Remove(keys[i]);
                m_CurrentLoadedTextureSize -= unloadedTextureSize;

                // A normal eviction stops as soon as the total is back at or under the cap.
                if (!forceAll && m_CurrentLoadedTextureSize <= MAX_LOADED_TEXTURE_SIZE)
                {
                    break;
                }
            }
        }

        // Sanity check
        if (m_CurrentLoadedTextureSize > MAX_LOADED_TEXTURE_SIZE)
        {
            // Float error that leaves the total a hair over the cap is not reported.
            if (!Mathf.Approximately(m_CurrentLoadedTextureSize, MAX_LOADED_TEXTURE_SIZE))
            {
                Debug.LogWarning("Could not maintain MAX_LOADED_TEXTURE_SIZE, there are still materials in use.");
            }
        }
        else if (m_CurrentLoadedTextureSize < 0)
        {
            // Float error that leaves the total just below 0 is snapped back to 0.
            if (Mathf.Approximately(m_CurrentLoadedTextureSize, 0))
            {
                m_CurrentLoadedTextureSize = 0;
            }
            else
            {
                Debug.LogWarning("How did we unload more materials than we had?!");
            }
        }
    }

    static float GetTextureSize(Texture tex)
    {
        // The pixel count is an integer product that is then divided as a float, so a 1024x512
        // texture gives 524288 / 524288 = 1.
        var size = tex.width * tex.height;
        return size / DIMENSION_PER_MB;
    }

    void OnMaterialLoaded()
    {
        // Every waiting sprite runs this on each load. Sprites whose own material is still missing
        // stay subscribed for the next load.
        if (SetMaterial())
        {
            m_OnMaterialLoaded -= OnMaterialLoaded;
        }
    }

    //If the sprite materials are being swapped (ie. Sprite CharacterPart in Dress Up Bar), we need to update our reference counts
    protected void UpdateMaterialCounts()
    {
        // Increase the count for the material we are switching to
        if (!string.IsNullOrEmpty(m_CurrentMaterialPath))
        {
            // The count only goes up when the material is cached, which is why SetMaterial calls
            // this only after a cache hit.
            if (m_LoadedMaterials.ContainsKey(m_CurrentMaterialPath))
            {
                m_MaterialCount[m_CurrentMaterialPath]++;
            }
            else
            {
                Debug.LogWarning("Trying to increase count for a material that is not loaded! " + m_CurrentMaterialPath);
            }
        }

        // Decrease the count for the previous material
        if (!string.IsNullOrEmpty(m_PreviousMaterialPath))
        {
            if (m_MaterialCount.ContainsKey(m_PreviousMaterialPath))
            {
                m_MaterialCount[m_PreviousMaterialPath]--;

                // A count pushed below 0 is logged and clamped back to 0.
                if (m_MaterialCount[m_PreviousMaterialPath] < 0)
                {
                    Debug.LogWarning("How did we unload more materials than we had?\n" + m_PreviousMaterialPath);
                    m_MaterialCount[m_PreviousMaterialPath] = 0;
                }
            }
            else
            {
                Debug.LogWarning("Trying to decrease count for a material that is not loaded! " + m_PreviousMaterialPath);
            }
        }
    }
}
