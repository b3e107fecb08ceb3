/*
 * Picks and plays rewarded video ads per screen zone and reports the outcome to the caller. Each
 * zone holds an ordered list of ad networks, but GetAdClass maps only GoogleMobileAds to an
 * implementation, so every other type is skipped wherever a class is looked up. AdShow stores the
 * caller's callback and hands the list to the nested AdManager. AdManager's coroutine tries each
 * available network in order until one does not fail, then sends a log request. Its result returns
 * through AdResultCallback, which also records the network that Close(zone), Cancel(zone) and
 * IsClose later act on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AdVideoManager {
	/// <summary>
	/// The values are parsed from plain integers in SetAdTypeList, so for example 4 becomes
	/// GoogleMobileAds; an unlisted number still casts to AdType and simply finds no class.
	/// </summary>
	public enum AdType : int { None = 0, UnityAds = 1, AdColony = 2, AdfurikunMovie = 3, GoogleMobileAds = 4, Other = 9 };
	/// <summary>
	/// Reset to None at the start of each AdShow and set only after the caller's callback returns,
	/// so Close(zone) or Cancel(zone) called from inside that callback sees None and does nothing.
	/// </summary>
	private static AdType currentAdType = AdType.None;
    public enum ShowResult : int { Failed = 0, Skipped = 1, Finished = 2 };
    public enum Zone : int { Menu = 1, Run = 2 }
    
    private static Action<AdType, ShowResult> showResultCallback = null;
    /// <summary>
    /// Both zones start with empty lists, so until SetAdTypeList fills them, IsAvailableZone
    /// returns false and AdShow reports None with Failed.
    /// </summary>
    private static Dictionary<Zone, List<AdType>> adTypes = new Dictionary<Zone, List<AdType>>() {
        {Zone.Menu, new List<AdType>()},
        {Zone.Run, new List<AdType>()}
    };
    
    public static void SetAdTypeList(Zone zone, List<object> adList) {
        // An empty list leaves the zone's previous order in place rather than clearing it.
        if (0 < adList.Count) {
            // Order is kept and is the order in which AdShowStart tries networks; for example [4,
            // 1] tries GoogleMobileAds first.
            adTypes[zone] = adList.ConvertAll<AdType>(o => (AdType)o.ToInt());
        }
    }

    private static IAdVideo GetAdClass(AdType adType) {
        switch(adType) {
        case AdType.GoogleMobileAds:
            return GoogleMobileAdsVideo.getVideo();
        default:
            return null;
        }
    }
    
    /**************************************************/
    public static void  InitializeAd(AdType adType) {
        IAdVideo ad = GetAdClass(adType);
        if (ad == null) {
            return;
        }
        ad.Initialize();
    }
    public static void Initialize() {
        // Walks every declared type except None and Other; types with no class return from
        // InitializeAd without doing anything.
        foreach(AdType i in Enum.GetValues(typeof(AdType))) {
            if(i == AdType.None || i == AdType.Other) {
                continue;
            }
            InitializeAd(i);
        }
    }
    /* ゾーン別初期化 */
    public static void InitializeAdZone(AdType adType, Zone zone) {
        IAdVideo ad = GetAdClass(adType);
        if (ad == null) {
            return;
        }
        ad.InitializeZone(zone);
    }
    public static void InitializeZone(Zone zone) {
        foreach(AdType adType in adTypes[zone]) {
            InitializeAdZone(adType, zone);
        }
    }
    /**************************************************/

    /* ゾーン使用可能？ */
    public static bool IsAvailableZone(Zone zone) {
        // Returns true as soon as any listed network with a class reports a ready ad for this
        // zone.
        foreach (AdType adType in adTypes[zone]) {
            IAdVideo ad = GetAdClass(adType);
            if (ad == null) {
                continue;
            }
            if (ad.IsAvailable(zone)) {
                return true;
            }
        }
        return false;
    }
    /**************************************************/

    /* 広告再生 */
    public static void AdShow(Zone zone, Action<AdType, ShowResult> resultCallback) {
        currentAdType = AdType.None;
        showResultCallback = resultCallback;
        // AdResultCallback is passed instead of the caller's delegate so that currentAdType is
        // recorded after the outcome arrives.
        AdManager.AdShow(adTypes[zone], zone, AdResultCallback);
    }
    private static void AdResultCallback(AdType adType, ShowResult showResult) {
        if (showResultCallback != null) {
            showResultCallback(adType, showResult);
        }
        // With no network shown, adType is None, so the later zone-only Close and Cancel calls do
        // nothing.
        currentAdType = adType;
    }

    /* 広告再生終了 */
    public static void Close(AdType adType, Zone zone) {
        IAdVideo ad = GetAdClass(adType);
        if (ad == null) {
            return;
        }
        ad.Close(zone);
    }
    public static void Close(Zone zone) {
        IAdVideo ad = GetAdClass(currentAdType);
        if (ad == null) {
            return;
        }
        ad.Close(zone);
    }
    public static bool IsClose(Zone zone) {
        // Returns false when no ad has been shown since the last AdShow, as well as whenever the
        // shown network's IsClose does.
        IAdVideo ad = GetAdClass(currentAdType);
        if (ad == null) {
            return false;
        }
        return ad.IsClose(zone);
    }
    /* 広告再生中断 */
    public static void Cancel(AdType adType, Zone zone) {
        IAdVideo ad = GetAdClass(adType);
        if (ad == null) {
            return;
        }
        ad.Cancel(zone);
    }
    public static void Cancel(Zone zone) {
        IAdVideo ad = GetAdClass(currentAdType);
        if (ad == null) {
            return;
        }
        ad.Cancel(zone);
    }
    /******************************************/
    
    private class AdManager {
        private static Zone loadZone = Zone.Menu;
        /// <summary>
        /// Holds AdVideoManager.AdResultCallback and is separate from the outer class's field of
        /// the same name.
        /// </summary>
        private static Action<AdType, ShowResult> showResultCallback = null;
        /* 広告表示 */
        public static void AdShow(List<AdType> adTypes, Zone zone, Action<AdType, ShowResult> resultCallback) {
            loadZone = zone;
            showResultCallback = resultCallback;
            CoroutineProxy.Execution(AdShowStart(adTypes));
        }
        private static IEnumerator AdShowStart(List<AdType> adTypes) {
            // Waits one frame before trying any network.
            yield return null;
            WaitForSeconds wait = new WaitForSeconds(0.5f);
            AdType lastAdType = AdType.None;
            ShowResult lastAdResult = ShowResult.Failed;
            bool isAdOpened = false;
            // Networks without a class or without a ready ad are skipped; if none qualify, the
            // result stays None with Failed.
            foreach (AdType adType in adTypes) {
                IAdVideo ad = GetAdClass(adType);
                if (ad == null) {
                    continue;
                }
                if (ad.IsAvailable(loadZone) == false) {
                    continue;
                }
                // Reset per attempt so that an earlier network's result cannot leak into this one.
                lastAdResult = ShowResult.Failed;
                isAdOpened = true;
                // The callback may run synchronously, as when the ad is not available; isAdOpened
                // is then already false and the wait loop below is skipped.
                ad.Show(loadZone, (showResult) => {
                    lastAdResult = showResult;
                    isAdOpened = false;
                });
                // Polls every half second; the loop ends only when the network's show callback
                // runs.
                while(isAdOpened) {
                    yield return wait;
                }
                // Closing clears the network's stored callback, so later events from this ad are
                // not reported again.
                ad.Close(loadZone);
                // After a failure, waits another half second and tries the next network; Skipped
                // and Finished both end the search.
                if (lastAdResult == ShowResult.Failed) {
                    yield return wait;
                    continue;
                }
                lastAdType = adType;
                break;
            }

            // The log is sent whether or not any ad played.
            AdRequestLog(lastAdType);
            AdEnd(lastAdType, lastAdResult);
            yield break;
        }
        private static void AdEnd(AdType adType, ShowResult result) {
            if (showResultCallback != null) {
                showResultCallback(adType, result);
            }
        }
        public static void AdRequestLog(AdType adType) {
            Dictionary<string, string> requestParameter = new Dictionary<string, string>();
            requestParameter.Add("category", "1");
            // The zone and ad type go out as their integer values; for example Zone.Run with
            // GoogleMobileAds gives param1 "2" and param2 "4".
            requestParameter.Add("param1", ((int)loadZone).ToString());
            requestParameter.Add("param2", ((int)adType).ToString());
            requestParameter.Add("param3", "1");
            RequestController.SendOnly(Api.RequestApi.ResearchLog, requestParameter);
        }
    }
}
