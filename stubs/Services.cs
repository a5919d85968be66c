// Plain stand-ins for outside services: Appodeal (ads), AppMetrica (analytics) and PromoSDK (cross
// promotion). Nothing is shown or sent; each call does what its callers wait for and prints a line.
using System;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Common
{
    public interface IInterstitialAdListener
    {
        void onInterstitialClosed();
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoClosed(bool finished);
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int REWARDED_VIDEO = 128;
        static int initialized;
        static IInterstitialAdListener interstitialListener;
        static IRewardedVideoAdListener rewardedListener;

        internal static void Reset() { initialized = 0; }
        public static void initialize(string appKey, int adTypes) { initialized |= adTypes; }
        public static void setInterstitialCallbacks(IInterstitialAdListener listener) { interstitialListener = listener; }
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { rewardedListener = listener; }
        /// <summary>
        /// Any type that has been initialized counts as loaded at once; in the Appodeal SDK an ad
        /// is loaded only after it is fetched.
        /// </summary>
        public static bool isLoaded(int adTypes) { return (initialized & adTypes) == adTypes; }

        public static bool show(int adTypes)
        {
            if (!isLoaded(adTypes)) return false;
            Console.WriteLine("[ads] shown: " + (adTypes == REWARDED_VIDEO ? "rewarded video" : "interstitial"));
            if (adTypes == REWARDED_VIDEO && rewardedListener != null)
            {
                // These callbacks run inside show, before it returns; the SDK calls them only
                // after the ad has been watched.
                rewardedListener.onRewardedVideoFinished(1, "reward");
                rewardedListener.onRewardedVideoClosed(true);
            }
            else if (interstitialListener != null)
            {
                interstitialListener.onInterstitialClosed();
            }
            return true;
        }
    }
}

public class AppMetrica
{
    public static readonly AppMetrica Instance = new AppMetrica();
    /// <summary>What was reported, in order, for hosts and tests to read.</summary>
    public readonly System.Collections.Generic.List<string> reported = new System.Collections.Generic.List<string>();
    public void ReportEvent(string message)
    {
        reported.Add(message);
        Console.WriteLine("[event] " + message);
    }
}

public class PromoSDK : MonoBehaviour
{
    public static PromoSDK _instance;
    void Awake() { _instance = this; }
    public void OpenBrowser(string placement) { Console.WriteLine("[promo] would open: " + placement); }
}
