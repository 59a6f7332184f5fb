using UnityEngine;

/// <summary>
/// A sprite taken from an atlas by name. It shows the sprite it was last switched to.
/// </summary>
public class AlriLix : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private string m_CurrentSprite = string.Empty;

    #endregion

    #region Properties

    /// <summary>
    /// The name of the sprite shown.
    /// </summary>
    public string CurrentSprite
    {
        get { return m_CurrentSprite; }
    }

    #endregion

    #region Public methods

    public void SwitchSprite(string spriteName)
    {
        m_CurrentSprite = spriteName;
    }

    #endregion
}
