using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An atlas of sprites: its name, and for each sprite the material that shows it.
/// </summary>
[CreateAssetMenu(fileName = "AtlasSpriteAtlasData", menuName = "ScriptableObjects/AtlasSprite/Atlas")]
public class AtlasSpriteAtlasData : ScriptableObject
{
    #region Types

    [Serializable]
    public class sSpriteData
    {
        public string name;

        /// <summary>
        /// The Resources path of the sprite's material.
        /// </summary>
        public string material;
    }

    #endregion

    #region Fields

    [SerializeField]
    private string m_AtlasName = string.Empty;

    [SerializeField]
    private List<sSpriteData> m_Sprites = new List<sSpriteData>();

    #endregion

    #region Properties

    public string AtlasName
    {
        get { return m_AtlasName; }
    }

    /// <summary>
    /// The names of the atlas's sprites.
    /// </summary>
    public List<string> Sprites
    {
        get { return m_Sprites.ConvertAll(x => x.name); }
    }

    /// <summary>
    /// The bundle the atlas was loaded from; null when it comes from Resources.
    /// </summary>
    public AssetBundle SourceBundle { get; set; }

    #endregion

    #region Public methods

    /// <summary>
    /// The sprite of that name; null when the atlas has none.
    /// </summary>
    public sSpriteData GetSpriteData(string spriteName)
    {
        return m_Sprites.Find(x => x.name == spriteName);
    }

    #endregion
}
