// Stand-in for the AppLovin SDK's Unity class (AppLovin): there is no ad network here, so no ad is
// ever filled and loads only wait. Only a test's own call to FillAd makes an ad ready.
using System.Collections.Generic;
using UnityEngine;

public static class AppLovin
{
    private static readonly HashSet<string> s_Filled = new HashSet<string>();

    public static void SetSdkKey(string sdkKey)
    {
    }

    public static void InitializeSdk()
    {
        Debug.Log("[AppLovin stand-in] SDK initialized; no ad network, so no ad is filled");
    }

    public static bool IsIncentInterstitialReady(string zoneId) => s_Filled.Contains(Key(true, zoneId));

    public static void LoadIncentInterstitial(string zoneId)
    {
    }

    public static void ShowRewardedInterstitial(string zoneId) => s_Filled.Remove(Key(true, zoneId));

    public static bool HasPreloadedInterstitial(string zoneId) => s_Filled.Contains(Key(false, zoneId));

    public static void PreloadInterstitial(string zoneId)
    {
    }

    public static void ShowInterstitial(string zoneId) => s_Filled.Remove(Key(false, zoneId));

    /// Stand-in only: makes one ad of the zone ready (null is the default zone), as a fill would;
    /// showing it uses it up.
    public static void FillAd(string zoneId, bool rewarded) => s_Filled.Add(Key(rewarded, zoneId));

    internal static void Reset() => s_Filled.Clear();

    private static string Key(bool rewarded, string zoneId) => (rewarded ? "rewarded:" : "interstitial:") + zoneId;
}
