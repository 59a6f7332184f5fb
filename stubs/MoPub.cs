// Stand-in for the MoPub SDK's Unity classes (MoPubManager, MoPubAndroid): there is no ad network
// here, so no ad is ever filled and requests only wait. InitializeSdk reports the SDK ready at once.
// Only a test's own call to FillAd makes an ad ready.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MoPubManager
{
    public static event Action<string> OnSdkInitializedEvent;

    internal static void RaiseSdkInitialized(string adUnitId)
    {
        if (OnSdkInitializedEvent != null)
        {
            OnSdkInitializedEvent(adUnitId);
        }
    }
}

public static class MoPubAndroid
{
    private static readonly HashSet<string> s_Filled = new HashSet<string>();

    public static void InitializeSdk(string adUnitId)
    {
        Debug.Log("[MoPub stand-in] SDK initialized with " + adUnitId + "; no ad network, so no ad is filled");
        MoPubManager.RaiseSdkInitialized(adUnitId);
    }

    public static void LoadRewardedVideoPluginsForAdUnits(string[] adUnitIds)
    {
    }

    public static void LoadInterstitialPluginsForAdUnits(string[] adUnitIds)
    {
    }

    public static bool HasRewardedVideo(string adUnitId) => s_Filled.Contains(Key(true, adUnitId));

    public static void RequestRewardedVideo(string adUnitId)
    {
    }

    public static void ShowRewardedVideo(string adUnitId) => s_Filled.Remove(Key(true, adUnitId));

    public static bool IsInterstitialReady(string adUnitId) => s_Filled.Contains(Key(false, adUnitId));

    public static void RequestInterstitialAd(string adUnitId)
    {
    }

    public static void ShowInterstitialAd(string adUnitId) => s_Filled.Remove(Key(false, adUnitId));

    /// Stand-in only: makes one ad of the ad unit ready, as a fill would; showing it uses it up.
    public static void FillAd(string adUnitId, bool rewarded) => s_Filled.Add(Key(rewarded, adUnitId));

    internal static void Reset() => s_Filled.Clear();

    private static string Key(bool rewarded, string adUnitId) => (rewarded ? "rewarded:" : "interstitial:") + adUnitId;
}
