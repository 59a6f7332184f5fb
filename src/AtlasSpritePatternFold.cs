using System;
using System.Collections.Generic;
using NorleRia.Dressup;
using UnityEngine;

/// <summary>
/// A group of sprite parts of one clothing category that share one pattern, so the pattern runs on
/// across them as if they were one piece of fabric.
/// </summary>
[Serializable]
public class AtlasSpritePatternFold
{
    #region Constants

    private const string PATTERN_ORIGIN_KEY = "_PatternOrigin";
    private const string PATTERN_EULER_KEY = "_PatternEuler";
    private const string PATTERN_SCALE_KEY = "_PatternScale";

    #endregion

    #region Fields

    [SerializeField, TypeSafeEnum(typeof(eClothingCategory))]
    private string m_ClothingType;

    /// <summary>
    /// The names of the parts that make up the group.
    /// </summary>
    [SerializeField]
    private List<string> m_PartNames = new List<string>();

    private List<AtlasSprite> m_Parts = new List<AtlasSprite>();
    private Material m_SharedMaterial;

    #endregion

    #region Properties

    public eClothingCategory ClothingType
    {
        get { return m_ClothingType; }
    }

    /// <summary>
    /// The pattern's rotation on the parts, kept on the shared material.
    /// </summary>
    public Vector3 Euler
    {
        set { m_SharedMaterial.SetVector(PATTERN_EULER_KEY, value); }
    }

    /// <summary>
    /// The pattern's scale on the parts, kept on the shared material.
    /// </summary>
    public Vector3 Scale
    {
        set { m_SharedMaterial.SetVector(PATTERN_SCALE_KEY, value); }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Finds the group's parts among the character's transforms.
    /// </summary>
    public void CacheParts(Transform[] parts)
    {
        m_Parts.Clear();
        for (int i = 0; i < parts.Length; i++)
        {
            AtlasSprite part = parts[i].GetComponent<AtlasSprite>();
            if (part != null && m_PartNames.Contains(parts[i].name))
            {
                m_Parts.Add(part);
            }
        }
    }

    /// <summary>
    /// Sets the material whose pattern the parts share.
    /// </summary>
    public void Initialize(Material sharedMaterial)
    {
        m_SharedMaterial = sharedMaterial;
        UpdatePatternPositions();
    }

    public void ClearCache()
    {
        m_Parts.Clear();
        m_SharedMaterial = null;
    }

    /// <summary>
    /// The parts grouped with the given one; null when it is not in the group.
    /// </summary>
    public AtlasSprite[] GetGroupedParts(AtlasSprite part)
    {
        return m_Parts.Contains(part) ? m_Parts.ToArray() : null;
    }

    /// <summary>
    /// Anchors the pattern at the first part, so it stays put on the parts as they move.
    /// </summary>
    public void UpdatePatternPositions()
    {
        if (m_SharedMaterial != null && m_Parts.Count > 0)
        {
            m_SharedMaterial.SetVector(PATTERN_ORIGIN_KEY, m_Parts[0].transform.position);
        }
    }

    #endregion
}
