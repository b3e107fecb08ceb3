/*
 * Adapts the Google Mobile Ads rewarded video API to the IAdVideo interface that AdVideoManager
 * drives. All its fields are static, so the singleton from getVideo shares one RewardBasedVideoAd,
 * one stored result callback and one reward flag with any other instance. AdInitialize subscribes
 * the event handlers and loads an ad for the Menu unit. Show stores the caller's callback and
 * plays the loaded ad, and the closed event later turns the reward flag into Finished or Skipped.
 * Close and Cancel only drop the stored callback, so events arriving afterwards reach no caller.
 */
using System;
using System.Collections.Generic;

using GoogleMobileAds.Api;
using UnityEngine;

public class GoogleMobileAdsVideo : IAdVideo{
    private static IAdVideo video__ = null;
    /// <summary>
    /// Creates the instance lazily on first call and returns the same one afterwards.
    /// </summary>
    public static IAdVideo getVideo() {
        if (video__ == null) {
            video__ = new GoogleMobileAdsVideo();
        }
        return video__;
    }

    void IAdVideo.Initialize() {
        AdInitialize();
    }
    void IAdVideo.InitializeZone(AdVideoManager.Zone zone) {
        AdInitializeZone(zone);
    }
    void IAdVideo.Show(AdVideoManager.Zone zone, Action<AdVideoManager.ShowResult> showResultCallback) {
        AdShow(zone, showResultCallback);
    }
    bool IAdVideo.IsAvailable(AdVideoManager.Zone zone) {
        return AdIsAvailable(zone);
    }
    /// <summary>
    /// Cancel and Close do the same thing here: both only clear the stored callback.
    /// </summary>
    void IAdVideo.Cancel(AdVideoManager.Zone zone) {
        AdClose(zone);
    }
    void IAdVideo.Close(AdVideoManager.Zone zone) {
        AdClose(zone);
    }
    /// <summary>
    /// Always reports not closed, whatever the zone or playback state.
    /// </summary>
    bool IAdVideo.IsClose(AdVideoManager.Zone zone) {
        return false;
    }
    
    /// <summary>
    /// Builds a new dictionary from Config on every read; both zones are keys, so AdUnitId returns
    /// null or empty only when Config yields such a value.
    /// </summary>
    private static Dictionary<AdVideoManager.Zone, string> adUnitIds {
        get {
            return new Dictionary<AdVideoManager.Zone, string>() {
                { AdVideoManager.Zone.Menu, Config.Get("GoogleMobileAds", "UnitIdMenuAndroid") },
                { AdVideoManager.Zone.Run, Config.Get("GoogleMobileAds", "UnitIdRunAndroid") }
            };
        }
    }

    private static Action<AdVideoManager.ShowResult> showResultCallback = null;
    
    /* システム設定 */
    private static bool adIsInitialized {
        // Initialization is tracked only by whether the shared video object is set, so clearing it
        // in OnDestroy lets AdInitialize subscribe again.
        get { return rewardBasedVideo != null; }
    }
    private static bool isTest {
        get {
            return false;
        }
    }
    /// <summary>
    /// Set by the rewarded event and cleared just before each Show, so a close counts as finished
    /// only if a reward arrived during that showing.
    /// </summary>
    private static bool isAdRewarded = false;
    
    private static RewardBasedVideoAd rewardBasedVideo = null;

    private static void HandleRewardBasedVideoLoaded(object sender, EventArgs args) {
    }
    private static void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
    }
    private static void HandleRewardBasedVideoOpened(object sender, EventArgs args) {
    }
    private static void HandleRewardBasedVideoStarted(object sender, EventArgs args) {
    }
    private static void HandleRewardBasedVideoRewarded(object sender, Reward args) {
        isAdRewarded = true;
    }
    /// <summary>
    /// Reports Finished when a reward arrived and Skipped otherwise; when Close or Cancel has
    /// cleared the callback, nothing is reported.
    /// </summary>
    private static void HandleRewardBasedVideoClosed(object sender, EventArgs args) {
        if(isAdRewarded) {
            if (showResultCallback != null) {
                showResultCallback(AdVideoManager.ShowResult.Finished);
            }
        } else {
            if (showResultCallback != null) {
                showResultCallback(AdVideoManager.ShowResult.Skipped);
            }
        }
    }
    private static void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args) {
    }
    
    private static void AdInitialize() {
        if (isTest) {
            return;
        }
        // Returning early here keeps the handlers from being subscribed twice on repeated calls.
        if (adIsInitialized) {
            return;
        }
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
        // Only the Menu unit is loaded at initialization; the Run unit loads when InitializeZone
        // is called with Run.
        AdInitializeZone(AdVideoManager.Zone.Menu);
    }
    private static void AdInitializeZone(AdVideoManager.Zone zone) {
        if (adIsInitialized == false) {
            return;
        }
        string adUnitId = AdUnitId(zone);
        if(string.IsNullOrEmpty(adUnitId)) {
            return;
        }
        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, adUnitId);
    }
    /// <summary>
    /// The zone only has to map to a non-empty unit id; readiness comes from the one shared video
    /// object, so an ad loaded for Menu also makes Run report available when Run has a unit id.
    /// </summary>
    private static bool AdIsAvailable(AdVideoManager.Zone zone) {
        if (adIsInitialized == false) {
            return false;
        }
        string adUnitId = AdUnitId(zone);
        if (string.IsNullOrEmpty(adUnitId)) {
            return false;
        }
        return rewardBasedVideo.IsLoaded();
    }
    private static string AdUnitId(AdVideoManager.Zone zone) {
        if (adUnitIds.ContainsKey(zone)) {
            return adUnitIds[zone];
        }
        return null;
    }
    private static void AdShow(AdVideoManager.Zone zone) {
        // When no ad is ready, Failed is reported at once, before this method returns.
        if (AdIsAvailable(zone) == false) {
            AdCallbackEnd(AdVideoManager.ShowResult.Failed);
            return;
        }
        isAdRewarded = false;
        rewardBasedVideo.Show();
    }

    /// <summary>
    /// Stores the callback before showing so that the synchronous Failed report above and later
    /// close events reach it.
    /// </summary>
    private static void AdShow(AdVideoManager.Zone zone, Action<AdVideoManager.ShowResult> showResultCallback__) {
        showResultCallback = showResultCallback__;
        AdShow(zone);
    }
    private static void AdClose(AdVideoManager.Zone zone) {
        if (adIsInitialized == false) {
            return;
        }
        // Only the callback is dropped; the video object and any loaded ad are left as they are.
        showResultCallback = null;
    }
    private static void AdCallbackEnd(AdVideoManager.ShowResult showResult) {
        if (showResultCallback != null) {
            showResultCallback(showResult);
        }
    }
    /// <summary>
    /// Unsubscribes all seven handlers added in AdInitialize, then clears the video object so
    /// adIsInitialized reads false.
    /// </summary>
    private void OnDestroy() {
        if (adIsInitialized == false) {
            return;
        }
        
        rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening -= HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted -= HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplication;
        rewardBasedVideo = null;
    }
}
