using System;

/// <summary>
/// Calls what registers to UpdateCallback once a frame, for objects that are not components.
/// </summary>
public class UpdateRunner : SingletonComponent<UpdateRunner>
{
    #region Fields

    private Action m_UpdateCallback;

    #endregion

    #region Events

    public static event Action UpdateCallback
    {
        add { Instance.m_UpdateCallback += value; }
        remove { Instance.m_UpdateCallback -= value; }
    }

    #endregion

    #region Unity methods

    private void Update()
    {
        if (m_UpdateCallback != null)
        {
            m_UpdateCallback();
        }
    }

    #endregion
}
