/*
 * Drives a world-space mask shader on the first Renderer found on this object or its children.
 * Initialize, run once from Start or lazily by the other entry points, switches the renderer's
 * material to the mask shader and binds the mask texture. UpdateMask then sends the anchor's
 * position, a rotation-only matrix and a size to the material. Update repeats that each frame only
 * when m_UpdateWorldSpaceMask is set and the game isn't paused.
 */
using UnityEngine;

public class WorldSpaceMask : MonoBehaviour {
    private const string DEFAULT_MASK_SHADER_NAME = "NorleRia/World Space Mask";

    [SerializeField]
    protected Transform m_MaskAnchor;
    [SerializeField]
    private Texture m_MaskTexture;
    [SerializeField]
    protected bool m_UpdateWorldSpaceMask;
    [SerializeField]
    protected bool m_OverrideTextureSize;
    [SerializeField]
    [Header("Texture Size")]
    protected Vector2 m_TextureSize = Vector2.one;

    private bool m_IsInitialized = false;
    private Renderer m_Renderer;

    public Transform MaskAnchor { get { return m_MaskAnchor; } set { m_MaskAnchor = value; } }

    protected bool HasMaskTexture { get { return m_MaskTexture != null; } }

    protected virtual void Start() {
        Initialize();
    }

    protected virtual void Update() {
        if (PauseManager.Instance.IsPaused || !m_UpdateWorldSpaceMask) {
            return;
        }

        Refresh();
    }

    protected virtual void OnDestroy() {
        m_MaskTexture = null;
        // The renderer's own material copy, made when Initialize read .material, goes with it.
        if (m_Renderer != null) {
            Destroy(m_Renderer.material);
        }
    }

    public virtual void Initialize() {
        if (!m_IsInitialized) {
            m_Renderer = GetComponentInChildren<Renderer>();
            if (m_Renderer.material != null) {
                m_Renderer.material.shader = Shader.Find(DEFAULT_MASK_SHADER_NAME);
                m_Renderer.material.SetTexture("_MaskTex", m_MaskTexture);
                UpdateMask();
            }
            m_IsInitialized = true;
        }
    }

    protected void UpdateMaskTexture(Texture maskTexture) {
        // Calling Initialize first lets this work before Start has run; the new texture replaces
        // the one Initialize bound.
        Initialize();
        m_MaskTexture = maskTexture;
        if (m_Renderer != null && m_Renderer.material != null) {
            m_Renderer.material.SetTexture("_MaskTex", m_MaskTexture);
            UpdateMask();
        }
    }

    protected void Refresh() {
        Initialize();
        if (m_Renderer != null) {
            UpdateMask();
        }
    }

    [ContextMenu("Refresh")]
    private void UpdateMask() {
        // Without a mask texture nothing is sent, so the material keeps its last values.
        if (m_Renderer.material != null && m_MaskTexture != null) {
            m_Renderer.material.SetVector("_MaskCenter", m_MaskAnchor.position);
            // Holds rotation only; position goes in _MaskCenter and size in _MaskSize.
            Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, m_MaskAnchor.rotation, Vector3.one);
            m_Renderer.material.SetMatrix("_MaskRotationMatrix", matrix);
            Vector3 actualScale = m_MaskAnchor.lossyScale;
            Vector4 scaleVec4 = Vector4.zero;
            // Size in world units is the chosen size times the anchor's world scale: a 256 by 128
            // texture under a scale of 0.01 gives 2.56 by 1.28. Z and w stay 0.
            if (m_OverrideTextureSize) {
                scaleVec4.x = m_TextureSize.x * actualScale.x;
                scaleVec4.y = m_TextureSize.y * actualScale.y;
            } else {
                scaleVec4.x = m_MaskTexture.width * actualScale.x;
                scaleVec4.y = m_MaskTexture.height * actualScale.y;
            }
            m_Renderer.material.SetVector("_MaskSize", scaleVec4);
        }
    }
}
