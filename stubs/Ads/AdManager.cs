// Stand-in for the ad network: a rewarded video is always ready and always watched to its end.
using System;
using UnityEngine;

public class AdManager
{
    public static AdManager Instance = new AdManager();

    public bool RewardedAvailable = true;
    public bool RemoveAds;

    public void ShowRewardedVideoAd(Action onRewarded)
    {
        Engine.Log("[ad] rewarded video watched");
        onRewarded();
    }

    public void ShowInterstitial()
    {
        if (!RemoveAds)
            Engine.Log("[ad] interstitial");
    }
}
