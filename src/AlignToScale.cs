using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Align the current transform to another transform's local scale.
///
/// NOTE: The x and y are the only dimensions to be used.
/// </summary>
[ExecuteInEditMode]
public class AlignToScale : MonoBehaviour 
{
    private enum eDimention
    {
        X_AXIS,
        Y_AXIS
    }

    [SerializeField]
    private bool m_AlignOnStart = false;

    [SerializeField]
    private Transform m_TargetTransform = null;

    [SerializeField]
    private eDimention m_Dimention = eDimention.X_AXIS;

    private Vector3 m_NewScale = Vector3.one;
    private Vector3 m_InitialScale = Vector3.one;

    /// <summary>
    /// Awake also runs in edit mode here, so the captured base scale is the scale at load.
    /// </summary>
    private void Awake()
    {
        m_InitialScale = this.transform.localScale;
    }

    /// Use this for initialization
    private void Start()
    {
        if (m_AlignOnStart)
        {
            Realign();
        }
    }

    /// <summary>
    /// Realign the scale to the target transform's local scale
    /// </summary>
    [ContextMenu("Realign")]
    public void Realign()
    {
        if (m_TargetTransform != null)
        {
			// Each realign starts from the initial scale. Only the chosen axis follows the target,
			// and the others return to their initial values.
			if (m_Dimention == eDimention.X_AXIS)
			{
				m_NewScale = m_InitialScale;
				m_NewScale.x = m_TargetTransform.localScale.x;
				this.transform.localScale = m_NewScale;
			}
			else if (m_Dimention == eDimention.Y_AXIS)
			{
				m_NewScale = m_InitialScale;
				m_NewScale.y = m_TargetTransform.localScale.y;
				this.transform.localScale = m_NewScale;
			}
        }
    }
}
