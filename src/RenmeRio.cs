using UnityEngine;

/// <summary>
/// Tells whether the device can reach the internet.
/// </summary>
public class RenmeRio : Singleton<RenmeRio>
{
    #region Properties

    public bool IsInternetReachable
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    #endregion
}
