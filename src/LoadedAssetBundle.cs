/*
 * Wraps a loaded AssetBundle with its load time and the time it was last read through Bundle,
 * which is what oldest-first eviction sorts on.
 */
using System;

/// <summary>
/// A data container for storing asset bundles
/// </summary>
public class LoadedAssetBundle
{
    private readonly UnityEngine.AssetBundle m_AssetBundle;
    public UnityEngine.AssetBundle Bundle
    {
        get
        {
            // Every read stamps the access time; until the first read, LastAccessed stays at
            // DateTime's default, the earliest possible value.
            m_LastAccessed = DateTime.Now;
            return m_AssetBundle;
        }
    }
    private readonly DateTime m_LoadedTime;
    public DateTime LoadedTime { get { return m_LoadedTime; } }
    private DateTime m_LastAccessed;
    public DateTime LastAccessed { get { return m_LastAccessed; } }

    public LoadedAssetBundle(UnityEngine.AssetBundle AssetBundle)
    {
        m_AssetBundle = AssetBundle;
        m_LoadedTime = DateTime.Now;
    }
}
