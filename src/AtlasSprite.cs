using UnityEngine;

/// <summary>
/// A sprite taken from an atlas by name. It shows the sprite it was last switched to, through the
/// material of that sprite on its MeshRenderer.
/// </summary>
public class AtlasSprite : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private string m_CurrentSprite = string.Empty;

    [SerializeField]
    private AtlasSpriteAtlasData m_AtlasData;

    [SerializeField]
    private Color m_Color = Color.white;

    /// <summary>
    /// When set, the sprite's material itself goes on the renderer; otherwise only its texture
    /// goes into the renderer's material.
    /// </summary>
    [SerializeField]
    protected bool m_UsingOriginalMaterial = true;

    protected AtlasSpriteAtlasData.sSpriteData m_CurrentSpriteData;
    protected string m_CurrentMaterialPath;
    protected Material m_CurrentMaterial;

    private MeshRenderer m_MeshRenderer;

    #endregion

    #region Properties

    /// <summary>
    /// The name of the sprite shown.
    /// </summary>
    public string CurrentSprite
    {
        get { return m_CurrentSprite; }
    }

    /// <summary>
    /// The atlas the sprite is taken from; null until one is set.
    /// </summary>
    public AtlasSpriteAtlasData AtlasData
    {
        get { return m_AtlasData; }
        set { m_AtlasData = value; }
    }

    /// <summary>
    /// The bundle the sprite's material is loaded from; null when it comes from Resources.
    /// </summary>
    public AssetBundle SourceBundle { get; set; }

    /// <summary>
    /// The renderer on this GameObject, added when it has none.
    /// </summary>
    public MeshRenderer MeshRenderer
    {
        get
        {
            if (m_MeshRenderer == null)
            {
                m_MeshRenderer = GetComponent<MeshRenderer>() ?? gameObject.AddComponent<MeshRenderer>();
            }
            return m_MeshRenderer;
        }
    }

    /// <summary>
    /// The vertex colour of the sprite; the colour ramp shaders read their ramp rows from it.
    /// </summary>
    /// <summary>
    /// The alpha of the sprite's colour.
    /// </summary>
    public float Alpha
    {
        get { return m_Color.a; }
        set { m_Color.a = value; }
    }

    public Color color
    {
        get { return m_Color; }
        set { m_Color = value; }
    }

    #endregion

    #region Unity methods

    protected virtual void OnDestroy()
    {
        Unload();
    }

    #endregion

    #region Public methods

    public void SwitchSprite(string spriteName)
    {
        m_CurrentSprite = spriteName;
        if (m_AtlasData != null)
        {
            m_CurrentSpriteData = m_AtlasData.GetSpriteData(spriteName);
            UpdateMaterial();
        }
    }

    /// <summary>
    /// Takes the sprite of that name from another atlas.
    /// </summary>
    public void SwitchCollectionAndSprite(AtlasSpriteAtlasData atlasData, string spriteName)
    {
        m_AtlasData = atlasData;
        SwitchSprite(spriteName);
    }

    /// <summary>
    /// Lets go of the atlas and the material; with resourceUnload, the material is unloaded from
    /// Resources as well.
    /// </summary>
    public virtual void Unload(bool resourceUnload = true)
    {
        if (resourceUnload && m_CurrentMaterial != null)
        {
            Resources.UnloadAsset(m_CurrentMaterial);
        }
        m_AtlasData = null;
        m_CurrentSpriteData = null;
        m_CurrentMaterialPath = null;
        m_CurrentMaterial = null;
    }

    #endregion

    #region Protected methods

    /// <summary>
    /// Loads the current sprite's material from Resources and puts it, or its texture, on the
    /// renderer.
    /// </summary>
    protected virtual void UpdateMaterial()
    {
        if (m_CurrentSpriteData == null)
        {
            return;
        }
        m_CurrentMaterialPath = m_CurrentSpriteData.material;
        m_CurrentMaterial = Resources.Load<Material>(m_CurrentMaterialPath);
        if (m_UsingOriginalMaterial || MeshRenderer.sharedMaterial == null)
        {
            MeshRenderer.sharedMaterial = m_CurrentMaterial;
        }
        else
        {
            MeshRenderer.material.mainTexture = m_CurrentMaterial.mainTexture;
        }
    }

    #endregion
}
