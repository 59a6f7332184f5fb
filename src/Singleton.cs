/// <summary>
/// A plain object of which one instance exists, created when first asked for.
/// </summary>
public class Singleton<T> where T : Singleton<T>, new()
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
                s_Instance = new T();
                s_Instance.Initialize();
            }
            return s_Instance;
        }
    }

    public static bool IsInstanceNull
    {
        get { return s_Instance == null; }
    }

    #endregion

    #region Hooks

    /// <summary>
    /// Called once, when the instance is created.
    /// </summary>
    protected virtual void Initialize()
    {
    }

    #endregion
}
