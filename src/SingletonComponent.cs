using UnityEngine;

/// <summary>
/// A component of which one instance lives at a time. The instance is the first one awoken, or is
/// created on its own GameObject when first asked for; it survives scene loads.
/// </summary>
public class SingletonComponent<T> : Subject where T : SingletonComponent<T>
{
    #region Fields

    private static T s_Instance;

    #endregion

    #region Properties

    public static T Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType<T>();
                if (s_Instance == null)
                {
                    new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return s_Instance;
        }
    }

    public static bool IsInstanceNull
    {
        get { return s_Instance == null; }
    }

    #endregion

    #region Unity methods

    protected virtual void Awake()
    {
        if (s_Instance == null || s_Instance == this)
        {
            s_Instance = (T)this;
            if (transform.parent == null)
            {
                DontDestroyOnLoad(gameObject);
            }
            Initialize();
        }
        else
        {
            // A second instance gives way to the first.
            Destroy(this);
        }
    }

    protected virtual void OnDestroy()
    {
        if (s_Instance == this)
        {
            Clear();
            s_Instance = null;
        }
    }

    #endregion

    #region Hooks

    /// <summary>
    /// Called when this component becomes the instance.
    /// </summary>
    protected virtual void Initialize()
    {
    }

    /// <summary>
    /// Called when the instance is destroyed.
    /// </summary>
    public virtual void Clear()
    {
    }

    #endregion
}
