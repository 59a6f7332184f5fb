using Landano;

/// <summary>
/// Tells whether the device can reach the internet; hands on to LandanoInternetReachability.
/// </summary>
public class RenmeRio : Singleton<RenmeRio>
{
    #region Properties

    public bool IsInternetReachable
    {
        get { return LandanoInternetReachability.Instance.IsInternetReachable; }
    }

    #endregion
}
