using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the dress-up assets (fabrics, clothing atlases, the colour ramp and the sticker atlas) from
/// Resources and counts who holds each one; an asset released by all its holders is unloaded.
/// </summary>
public class AssetLoader : SingletonComponent<AssetLoader>
{
    #region Types

    /// <summary>
    /// A finished load: the object that was asked for, null when there is none.
    /// </summary>
    public class AssetRequest
    {
        public Object RequestedObject;
    }

    public delegate void OnAssetLoaded(AssetRequest request, object onLoadedParams);

    #endregion

    #region Constants

    public const string STICKER_ATLAS_PATH = "Atlases/Stickers";
    private const string CLOTHING_ATLAS_PATH_FORMAT = "Atlases/Clothing/{0}";
    private const string COLOUR_RAMP_PATH = GameConstants.COLOUR_RAMP_TEXTURES_PATH + "Clothing";

    #endregion

    #region Fields

    private Dictionary<Object, int> m_ReferenceCounts = new Dictionary<Object, int>();

    #endregion

    #region Public methods

    /// <summary>
    /// Loads the pattern texture of a fabric.
    /// </summary>
    public void GetFabric(string fabricId, bool isAsync, OnAssetLoaded onLoaded)
    {
        Get<Texture>(GameConstants.PATTERN_TEXTURES_PATH + fabricId, isAsync, onLoaded);
    }

    /// <summary>
    /// Loads a clothing atlas by name.
    /// </summary>
    public void GetClothing(string atlasName, bool isAsync, OnAssetLoaded onLoaded)
    {
        Get<AtlasSpriteAtlasData>(string.Format(CLOTHING_ATLAS_PATH_FORMAT, atlasName), isAsync, onLoaded);
    }

    /// <summary>
    /// The texture that holds every clothing colour ramp, one row each.
    /// </summary>
    public Texture GetColourRamp()
    {
        return Hold(Resources.Load<Texture>(COLOUR_RAMP_PATH));
    }

    public AtlasSpriteAtlasData GetStickersAtlas()
    {
        return Hold(Resources.Load<AtlasSpriteAtlasData>(STICKER_ATLAS_PATH));
    }

    /// <summary>
    /// Lets go of an asset; the last holder's release unloads it. Assets this loader did not give
    /// are ignored.
    /// </summary>
    public void ReleaseAsset(Object asset)
    {
        if (asset != null && m_ReferenceCounts.ContainsKey(asset))
        {
            if (--m_ReferenceCounts[asset] <= 0)
            {
                m_ReferenceCounts.Remove(asset);
                Resources.UnloadAsset(asset);
            }
        }
    }

    #endregion

    #region Private methods

    private void Get<T>(string path, bool isAsync, OnAssetLoaded onLoaded) where T : Object
    {
        if (isAsync)
        {
            StartCoroutine(LoadAsync<T>(path, onLoaded));
        }
        else
        {
            onLoaded(new AssetRequest() { RequestedObject = Hold(Resources.Load<T>(path)) }, null);
        }
    }

    private IEnumerator LoadAsync<T>(string path, OnAssetLoaded onLoaded) where T : Object
    {
        ResourceRequest request = Resources.LoadAsync<T>(path);
        yield return request;
        onLoaded(new AssetRequest() { RequestedObject = Hold(request.asset) }, null);
    }

    private T Hold<T>(T asset) where T : Object
    {
        if (asset != null)
        {
            m_ReferenceCounts[asset] = m_ReferenceCounts.ContainsKey(asset) ? m_ReferenceCounts[asset] + 1 : 1;
        }
        return asset;
    }

    #endregion
}
