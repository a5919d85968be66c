using System;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;

/// <summary>
/// The game's ads: interstitials and rewarded videos. A finished video pays the waiting life revert
/// or, when none waits, the coin reward.
/// </summary>
public class AppodealDemo : MonoBehaviour, IInterstitialAdListener, IRewardedVideoAdListener {
    [SerializeField]
    private string appKey = string.Empty;

    public bool isLifeRevertBonusWait;

    public event Action eventTakeMoneyReward;
    public event Action eventTakeBonusReward;
    public event Action eventTakeBonusRewardBreak;
    public event Action eventCompleteAppodeal;

    public void Init() {
        Appodeal.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO);
        Appodeal.setInterstitialCallbacks(this);
        Appodeal.setRewardedVideoCallbacks(this);
    }

    public bool IsAppodealRewardReady() {
        return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
    }

    public void showInterstitial() {
        if (Appodeal.isLoaded(Appodeal.INTERSTITIAL))
            Appodeal.show(Appodeal.INTERSTITIAL);
    }

    public void showRewardedVideo() {
        if (IsAppodealRewardReady())
            Appodeal.show(Appodeal.REWARDED_VIDEO);
    }

    public void onInterstitialClosed() {
        Raise(eventCompleteAppodeal);
    }

    public void onRewardedVideoFinished(double amount, string name) {
        if (isLifeRevertBonusWait) {
            isLifeRevertBonusWait = false;
            Raise(eventTakeBonusReward);
        } else {
            Raise(eventTakeMoneyReward);
        }
    }

    public void onRewardedVideoClosed(bool finished) {
        if (!finished && isLifeRevertBonusWait)
            Raise(eventTakeBonusRewardBreak);
        Raise(eventCompleteAppodeal);
    }

    void Raise(Action action) {
        if (action != null)
            action();
    }
}
