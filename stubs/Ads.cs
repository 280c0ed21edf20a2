// Stand-in for the ad services (Unity Ads and AdMob): no ad is ever ready or loaded unless a test's own call makes one ready.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static ShowResult? readyAd;

        public static void Initialize(string gameId)
        {
            Debug.Log("[ads] Unity Ads start asked: started, no ads come from it here");
        }

        public static bool IsReady()
        {
            Debug.Log(readyAd.HasValue ? "[ads] Unity Ads ready asked: yes" : "[ads] Unity Ads ready asked: no ad ready");
            return readyAd.HasValue;
        }

        public static void Show()
        {
            Show(null, null);
        }

        public static void Show(string placementId, ShowOptions options)
        {
            // Nothing is displayed, unlike Unity Ads; the result is the one set by
            // MakeReadyForTest, or Failed when none was set, and each show uses it up.
            ShowResult result = readyAd ?? ShowResult.Failed;
            Debug.Log(readyAd.HasValue ? "[ads] Unity Ads show asked: shown, " + result : "[ads] Unity Ads show asked: no ad ready");
            readyAd = null;
            options?.resultCallback?.Invoke(result);
        }

        // Only tests call this: makes one ad ready, which reports the given result when shown.
        public static void MakeReadyForTest(ShowResult result)
        {
            readyAd = result;
        }

        // The engine's host reset calls this.
        internal static void ResetStandIn()
        {
            readyAd = null;
        }
    }
}

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            Debug.Log("[ads] AdMob start asked: started, no ads load here");
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class InterstitialAd
    {
        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            Debug.Log("[ads] AdMob interstitial load asked: none loaded here");
        }

        // No ad is ever loaded here.
        public bool IsLoaded()
        {
            Debug.Log("[ads] AdMob interstitial loaded asked: no, none loaded here");
            return false;
        }

        public void Show()
        {
            Debug.Log("[ads] AdMob interstitial show asked: none loaded, nothing shown");
        }
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize size, AdPosition position) { }

        public void LoadAd(AdRequest request)
        {
            Debug.Log("[ads] AdMob banner load asked: none loaded here");
        }
    }
}
