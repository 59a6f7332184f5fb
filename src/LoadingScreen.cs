/*
 * The base screen shows and hides at once: it activates or deactivates its object and calls the
 * callback before the method returns. Show does not use the flow parameters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The screen shown over the flow while views load.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
    #region Fields

    [Tooltip("Whether the loading screen is dropped once hidden.")]
    [SerializeField]
    private bool m_DestroyOnHidden = false;

    #endregion

    #region Properties

    /// <summary>
    /// True while showing or hiding.
    /// </summary>
    public bool IsBusy { get; protected set; }

    public bool DestroyOnHidden
    {
        get { return m_DestroyOnHidden; }
    }

    #endregion

    #region Public methods

    public virtual void Show(Action onShown, Dictionary<string, object> flowParameters)
    {
        gameObject.SetActive(true);
        if (onShown != null)
        {
            onShown();
        }
    }

    public virtual void Hide(Action onHidden)
    {
        gameObject.SetActive(false);
        if (onHidden != null)
        {
            onHidden();
        }
        // Destroy runs after onHidden, so the callback still sees the object; Unity removes it at
        // the end of the frame.
        if (m_DestroyOnHidden)
        {
            Destroy(gameObject);
        }
    }

    #endregion
}
