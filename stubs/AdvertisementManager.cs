// Stand-in for the ad service: no ad is shown. Each request is noted so the start can print it, a
// video is always ready, and a rewarded video counts as watched at once.
using System;
using System.Collections.Generic;

public class AdvertisementManager
{
    public static AdvertisementManager instance = new AdvertisementManager();

    public enum RewardType { NoReward, HealthPack }

    public bool RewardedVideoReady = true;

    // The ads asked for, in order
    public List<string> asked = new List<string>();

    public void HideBanner() { asked.Add("HideBanner"); }

    public void ShowInterstitial() { asked.Add("Interstitial"); }

    public void ShowInterstitial_Admob() { asked.Add("Interstitial_Admob"); }

    public void ShowRewardedVideo(Action onWatched, RewardType rewardType)
    {
        asked.Add("RewardedVideo " + rewardType);
        onWatched?.Invoke();
    }
}
