// Stand-in for the AdMob Android plug-in (AdMobAndroid, AdMobAndroidAd, AdMobAdPlacement): no ads
// are shown; it keeps whether a banner is up and whether an interstitial is loaded, and prints each call.
using UnityEngine;

public enum AdMobAndroidAd { smartBanner }

public enum AdMobAdPlacement { TopCenter }

public static class AdMobAndroid
{
    public static bool BannerShown { get; private set; }

    public static bool InterstitialLoaded { get; private set; }

    public static void createBanner(string adUnitId, AdMobAndroidAd type, AdMobAdPlacement placement)
    {
        BannerShown = true;
        Debug.Log("AdMob: banner " + type + " at " + placement);
    }

    public static void destroyBanner()
    {
        BannerShown = false;
        Debug.Log("AdMob: banner removed");
    }

    public static void requestInterstital(string adUnitId)
    {
        InterstitialLoaded = true;
        Debug.Log("AdMob: interstitial loaded");
    }

    public static bool isInterstitalReady()
    {
        return InterstitialLoaded;
    }

    public static void displayInterstital()
    {
        Debug.Log(InterstitialLoaded ? "AdMob: interstitial shown" : "AdMob: no interstitial loaded");
        InterstitialLoaded = false;
    }
}
