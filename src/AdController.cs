/*
 * Decides whether a video ad may play and runs a given action either inside the ad callback or at
 * once; ShouldPlayAd reads the timestamp that OnAdPlayed writes.
 */
using OHM.UnityToolkit;
using OHM.UnityToolkit.Ads;
using System;
using UnityEngine;

public class AdController : UniqueInstance<AdController>
{
    [SerializeField]
    public MetaGameController metaGameController;

    [SerializeField]
    public int minAdDelaySeconds = 30;

    [Space]
    [SerializeField]
    public VideoAdsController videoAdsController;

    [SerializeField]
    public bool disableAds;

    float lastAdPlayedTime;

    public bool ShouldPlayAd() {
        if(disableAds) return false;

        if(metaGameController.StoredPlayerData.inventory.GetCount(PlayerStoredTUType.NO_AD)>=1) // If no ad, skip
            return false;

        // Unscaled time ignores Time.timeScale; with the default of 30 and a last ad at 100s, 125s
        // gives 25 (no ad) and 131s gives 31 (ad), and a zero start counts startup as the last ad.
        var dt = Time.unscaledTime - lastAdPlayedTime;
        return dt > minAdDelaySeconds;
    }

    public void OnAdPlayed() {
        lastAdPlayedTime = Time.unscaledTime;
    }

    public void DoActionWithAd(Action action) {
        if(ShouldPlayAd())
            videoAdsController.ShowVideoAd((result) => {
                action();
                OnAdPlayed();
            });
        else
            action();
    }
}
