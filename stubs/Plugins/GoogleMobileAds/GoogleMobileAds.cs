// Stand-in for the Google Mobile Ads SDK (namespace GoogleMobileAds.Api): banners, interstitials
// and rewarded videos. No banner or interstitial is ever loaded here: their loads end, on the next
// frame, in OnAdFailedToLoad and Show() shows nothing. A rewarded video loads (a blank one) on the
// next frame, and Show() plays it to its end at once: opening, started, rewarded and closed are
// reported on the next frame in that order, and the video must be loaded again. Rewards are the
// game server's, not the SDK's.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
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

    public enum AdPosition
    {
        Top,
        Bottom,
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
    }

    internal static class NoAd
    {
        public static void Fail(string unitId, Action<AdFailedToLoadEventArgs> raise)
        {
            Debug.Log("GoogleMobileAds: no ad for " + unitId);
            PluginDispatcher.Post(() => raise(new AdFailedToLoadEventArgs { Message = "No fill" }));
        }
    }

    public class BannerView
    {
        readonly string adUnitId;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public void LoadAd(AdRequest request)
        {
            Debug.Log("GoogleMobileAds: no banner for " + adUnitId);
            PluginDispatcher.Post(() => { if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" }); });
        }

        public void Show() { }
        public void Hide() { }
        public void Destroy() { }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public void LoadAd(AdRequest request)
        {
            NoAd.Fail(adUnitId, e => { if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, e); });
        }

        public bool IsLoaded()
        {
            return false;
        }

        public void Show() { }
        public void Destroy() { }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        string loadedUnitId;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            PluginDispatcher.Post(() =>
            {
                loadedUnitId = adUnitId;
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loadedUnitId != null;
        }

        public void Show()
        {
            if (loadedUnitId == null) return;
            Debug.Log("GoogleMobileAds: rewarded video " + loadedUnitId + " played to its end");
            loadedUnitId = null;
            PluginDispatcher.Post(() =>
            {
                if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
                if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty);
                if (OnAdRewarded != null) OnAdRewarded(this, new Reward());
                if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
            });
        }
    }
}
