/*
 * Wraps the Tapjoy SDK offer wall behind static calls keyed by Zone. Initialize must run first: it
 * creates one persistent GameObject carrying an AdCallback and sets the player ID. InitializeZone
 * then creates the zone's placement from its configured name and requests content. AdCallback
 * subscribes to the SDK's static events, connects, and drives the shared adIsConnected flag, which
 * is set when an offer-wall request returns content and cleared on dismissal. ShowOfferWall shows
 * content only while that flag is set and otherwise runs the result callback at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

#region import namespace
#endregion

/// <summary>
/// Static initializers run in textual order, so tapjoyPlacements is filled before tapjoyContents
/// reads tapjoyPlacements[Zone.Menu]; tapjoyContents maps each configured placement name back to
/// its type.
/// </summary>
public class TapjoyOfferWall
{
    #region enum

    public enum Zone
    {
        Menu,
    }

    #endregion

    #region static

    /// <summary>
    /// 初期化済み
    /// </summary>
    private static bool isInitialized = false;

    /// <summary>
    /// placementインスタンス
    /// </summary>
    private static Dictionary<Zone, TapjoyUnity.TJPlacement> tjps = new Dictionary<Zone, TapjoyUnity.TJPlacement>();

    /// <summary>
    /// Zone別placementリスト
    /// </summary>
    private static Dictionary<Zone, string> tapjoyPlacements = new Dictionary<Zone, string>()
    {
        { Zone.Menu, Config.Get("TapjoyOfferWall", "PlacementsMenu") },
    };

    /// <summary>
    /// IDとタイプのマップ
    /// </summary>
    private static Dictionary<string, AdCallback.TapjoyPlacementType> tapjoyContents = new Dictionary<string, AdCallback.TapjoyPlacementType>()
    {
        { tapjoyPlacements[Zone.Menu], AdCallback.TapjoyPlacementType.OfferWall },
    };

    #endregion

    #region static field

    /// <summary>
    /// 広告制御クラスをアタッチするゲームオブジェクト名
    /// </summary>
    private static string adTapjoyUnityObjectName = "TapjoyUnityObject__";

    /// <summary>
    /// 広告制御クラスをアタッチするゲームオブジェクト
    /// </summary>
    private static GameObject manager = null;

    /// <summary>
    /// 広告制御クラスのインスタンス
    /// </summary>
    private static AdCallback adCallback;

    /// <summary>
    /// 初期化済み
    /// </summary>
    private static bool adIsInitialized = false;

    /// <summary>
    /// 接続中
    /// </summary>
    private static bool adIsConnected = false;

    #endregion

    #region static method

    /// <summary>
    /// 初期化
    /// </summary>
    public static void Initialize()
    {
        // Repeat calls return here, so the user ID is set once.
        if (isInitialized)
        {
            return;
        }

        AdInitialize();

        // AddComponent does not run AdCallback.Start, which connects; Start runs later, so the
        // user ID is set before Connect is issued.
        adCallback.SetUserID(GameData.appPlayerId.ToString());

        isInitialized = true;
    }

    /// <summary>
    /// 広告Zone初期化
    /// </summary>
    /// <param name="zone"></param>
    public static void InitializeZone(Zone zone)
    {
        // Before Initialize this does nothing, so a zone initialized too early stays without a
        // placement.
        if (!isInitialized)
        {
            return;
        }

        // 初期化済み
        if (tjps.ContainsKey(zone))
        {
            // A zone keeps its first placement; repeat calls do not request content again.
            return;
        }

        tjps[zone] = TapjoyUnity.TJPlacement.CreatePlacement(tapjoyPlacements[zone]);

        // The outcome arrives through AdCallback's request success or failure handler, which may
        // update adIsConnected.
        tjps[zone].RequestContent();
    }

    /// <summary>
    /// 初期化済みかどうか
    /// </summary>
    public static bool IsConnected()
    {
        if (!isInitialized)
        {
            return false;
        }
        // The flag is global, not per zone: any offer-wall placement with content sets it.
        return adIsConnected;
    }

    /// <summary>
    /// 広告が取得できたかどうか
    /// </summary>
    public static bool IsAvailable(Zone zone)
    {
        if (!isInitialized)
        {
            return false;
        }

        // placement未生成
        if (!tjps.ContainsKey(zone))
        {
            return false;
        }

        // Both SDK checks must pass: content must exist and be ready to show.
        if (tjps[zone].IsContentAvailable() && tjps[zone].IsContentReady())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// オファーウォール表示イベント
    /// </summary>
    public static void ShowOfferWall(Zone zone, Action resultCallback)
    {
        // タイプチェック
        switch (tapjoyContents[tapjoyPlacements[zone]])
        {
            // Only offer-wall placements are shown here; any other type runs the callback
            // immediately and returns.
            case AdCallback.TapjoyPlacementType.OfferWall: break;
            default:
                if (resultCallback != null)
                {
                    resultCallback();
                }
                return;
        }

        // Not initialized, or no offer-wall content loaded: the callback runs immediately instead
        // of showing anything.
        if (!IsConnected())
        {
            if (resultCallback != null)
            {
                resultCallback();
            }
            return;
        }

        // Stored so the dismiss or failure handler can call it later, replacing any earlier
        // pending callback; tjps is indexed directly, so the zone must have passed InitializeZone.
        adCallback.resultCallbackOfferWall = resultCallback;
        tjps[zone].ShowContent();
    }

    /// <summary>
    /// 広告制御クラス初期化
    /// </summary>
    private static void AdInitialize()
    {
        if (adIsInitialized)
        {
            return;
        }

        // 広告制御クラスをアタッチ
        manager = new GameObject(adTapjoyUnityObjectName);
        adCallback = manager.AddComponent<AdCallback>();
        // Kept across scene loads so the SDK event handlers stay attached and adCallback stays
        // valid.
        UnityEngine.Object.DontDestroyOnLoad(manager);

        // フラグ初期化
        adIsConnected = false;
        // A new AdCallback has seen no successful request yet, so the flag starts false.
        adIsInitialized = true;
    }

    #endregion

    /// <summary>
    /// 広告内容コールバック
    /// </summary>
    private class AdCallback : MonoBehaviour
    {
        #region enum

        public enum TapjoyPlacementType
        {
            Interstitial,
            Video,
            OfferWall,
            Mediation,
        }

        #endregion

        /// <summary>
        /// Last status text; each handler below overwrites it.
        /// </summary>
        public string output = string.Empty;
        public bool shouldPreload;
        /// <summary>
        /// Set when an interstitial, video or mediation placement has content and cleared on any
        /// dismissal; the offer-wall path uses adIsConnected instead.
        /// </summary>
        public bool contentIsReadyForPlacement;
        public Action resultCallbackInterstitial;
        public Action resultCallbackVideo;
        /// <summary>
        /// Pending offer-wall result callback, set by ShowOfferWall and consumed on dismissal.
        /// </summary>
        public Action resultCallbackOfferWall;
        public Action resultCallbackMediation;

        #region property

        private string adId
        {
            // Read from Config on every access; Start uses it when connecting.
            get { return Config.Get("TapjoyOfferWall", "AdIdAndroid"); }
        }

        #endregion

        /// <summary>
        /// 初期化
        /// </summary>
        void Start()
        {
            // init configration
            TapjoyUnity.TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
            // These are static SDK events, so OnDestroy must remove each handler or the events
            // would keep this component referenced.
            TapjoyUnity.TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
            TapjoyUnity.TJPlacement.OnContentReady += HandlePlacementContentReady;
            TapjoyUnity.TJPlacement.OnContentShow += HandlePlacementContentShow;
            TapjoyUnity.TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
            TapjoyUnity.TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
            TapjoyUnity.TJPlacement.OnRewardRequest += HandleOnRewardRequest;
            TapjoyUnity.TJPlacement.OnVideoStart += HandleVideoStart;
            TapjoyUnity.TJPlacement.OnVideoError += HandleVideoError;
            TapjoyUnity.TJPlacement.OnVideoComplete += HandleVideoComplete;
            TapjoyUnity.Tapjoy.OnAwardCurrencyResponse += HandleAwardCurrencyResponse;
            TapjoyUnity.Tapjoy.OnAwardCurrencyResponseFailure += HandleAwardCurrencyResponseFailure;
            TapjoyUnity.Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
            TapjoyUnity.Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;
            TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
            TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
            TapjoyUnity.Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;

            // connect soon as your app launches.
            if (!TapjoyUnity.Tapjoy.IsConnected)
            {
                // Skipped when the SDK is already connected.
                TapjoyUnity.Tapjoy.Connect(adId);
            }
        }

        /// <summary>
        /// ユーザーID設定
        /// </summary>
        public void SetUserID(string userId)
        {
            TapjoyUnity.Tapjoy.SetUserID(userId);
        }

        /// <summary>
        /// オファーウォール接続完了
        /// </summary>
        public void HandleOnConnectSuccess()
        {
            adIsConnected = true;
        }

        /// <summary>
        /// オファーウォール接続エラー
        /// </summary>
        public void HandleOnConnectFailure()
        {
            // Connects again through the overload without an ID, unlike Start, which passes adId.
            TapjoyUnity.Tapjoy.Connect();
        }

        /// <summary>
        /// placementリクエスト成功
        /// </summary>
        public void HandlePlacementRequestSuccess(TapjoyUnity.TJPlacement placement)
        {
            // Only placements named in tapjoyContents change state; for an offer wall, available
            // content is what ShowOfferWall later checks through adIsConnected.
            if (placement.IsContentAvailable())
            {
                output = "Content available for " + placement.GetName();

                // タイプ別の処理
                if (tapjoyContents.ContainsKey(placement.GetName()))
                {
                    switch (tapjoyContents[placement.GetName()])
                    {
                        case TapjoyPlacementType.Interstitial:
                        case TapjoyPlacementType.Video:
                        case TapjoyPlacementType.Mediation:
                            contentIsReadyForPlacement = true;
                            break;
                        case TapjoyPlacementType.OfferWall:
                            adIsConnected = true;
                            break;
                    }
                }
            }
            else
            {
                output = "No content available for " + placement.GetName();
            }
        }

        /// <summary>
        /// placementリクエスト失敗
        /// </summary>
        public void HandlePlacementRequestFailure(TapjoyUnity.TJPlacement placement, string error)
        {
            // Unlike the success handler, this and the dismiss handler index tapjoyContents with
            // no ContainsKey check, so they expect only configured placement names.
            output = "Request for " + placement.GetName() + " has failed because: " + error;

            // タイプによっては引数が異なるので個別処理
            switch (tapjoyContents[placement.GetName()])
            {
                case TapjoyPlacementType.Interstitial:
                case TapjoyPlacementType.Video:
                case TapjoyPlacementType.Mediation: break;
                case TapjoyPlacementType.OfferWall:
                    // A failed request runs the pending offer-wall callback so a waiting caller is
                    // released.
                    if (resultCallbackOfferWall != null)
                    {
                        resultCallbackOfferWall();
                    }
                    break;
            }
        }

        /// <summary>
        /// placementコンテンツ準備完了
        /// </summary>
        public void HandlePlacementContentReady(TapjoyUnity.TJPlacement placement)
        {
            output = "HandlePlacementContentReady";
            // Readiness is not recorded here; IsAvailable asks the placement directly.
            if (placement.IsContentAvailable())
            {
            }
        }

        /// <summary>
        /// placementコンテンツ表示完了
        /// </summary>
        public void HandlePlacementContentShow(TapjoyUnity.TJPlacement placement)
        {
        }

        /// <summary>
        /// placementコンテンツ終了
        /// </summary>
        public void HandlePlacementContentDismiss(TapjoyUnity.TJPlacement placement)
        {
            // Cleared for every placement type, before the type switch.
            contentIsReadyForPlacement = false;
            output = "TJPlacement " + placement.GetName() + " has been dismissed";

            switch (tapjoyContents[placement.GetName()])
            {
                case TapjoyPlacementType.Interstitial:
                case TapjoyPlacementType.Video:
                case TapjoyPlacementType.Mediation: break;
                case TapjoyPlacementType.OfferWall:
                    // Taken and cleared before the call, so it runs once per dismissal and a
                    // callback that ShowOfferWall stores from inside it is kept.
                    Action dismissCallback = resultCallbackOfferWall;
                    resultCallbackOfferWall = null;
                    if (dismissCallback != null)
                    {
                        dismissCallback();
                    }

                    // Requests content for the next showing; adIsConnected stays false until that
                    // request succeeds.
                    placement.RequestContent();
                    adIsConnected = false;
                    break;
            }
        }

        /// <summary>
        /// 課金リクエスト処理
        /// </summary>
        private void HandleOnPurchaseRequest(TapjoyUnity.TJPlacement placement, TapjoyUnity.TJActionRequest request, string productId)
        {
            // 課金に失敗してもOKで返す
            request.Completed();
        }

        /// <summary>
        /// 報酬リクエスト処理
        /// </summary>
        private void HandleOnRewardRequest(TapjoyUnity.TJPlacement placement, TapjoyUnity.TJActionRequest request, string itemId, int quantity)
        {
            // 報酬取得で失敗してもOKで返す
            request.Completed();
        }

        // Virtual Currency Callbacks
        public void HandleAwardCurrencyResponse(string currencyName, int balance)
        {
            // Currency responses only record their values in output.
            output = "Awarded Currency -- " + currencyName + " Balance: " + balance;
        }

        public void HandleAwardCurrencyResponseFailure(string error)
        {
        }

        public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
        {
            output = currencyName + " Balance: " + balance;
        }

        public void HandleGetCurrencyBalanceResponseFailure(string error)
        {
        }

        public void HandleSpendCurrencyResponse(string currencyName, int balance)
        {
            output = currencyName + " Balance: " + balance;
        }

        public void HandleSpendCurrencyResponseFailure(string error)
        {
        }

        public void HandleEarnedCurrency(string currencyName, int amount)
        {
            // After recording the amount, the SDK's built-in earned-currency alert is shown.
            output = currencyName + " Earned: " + amount;

            // show default earn currency alert from tapjoy
            TapjoyUnity.Tapjoy.ShowDefaultEarnedCurrencyAlert();
        }

        /// <summary>
        /// ビデオ再生開始
        /// </summary>
        public void HandleVideoStart(TapjoyUnity.TJPlacement placement)
        {
        }

        /// <summary>
        /// ビデオ再生エラー
        /// </summary>
        public void HandleVideoError(TapjoyUnity.TJPlacement placement, string message)
        {
        }

        /// <summary>
        /// ビデオ再生全て終了
        /// </summary>
        public void HandleVideoComplete(TapjoyUnity.TJPlacement placement)
        {
        }

        /// <summary>
        /// インスタンス解放
        /// </summary>
        void OnDestroy()
        {
            // Removes each handler added in Start so the static SDK events hold no reference to a
            // destroyed component.
            TapjoyUnity.TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
            TapjoyUnity.TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
            TapjoyUnity.TJPlacement.OnContentReady -= HandlePlacementContentReady;
            TapjoyUnity.TJPlacement.OnContentShow -= HandlePlacementContentShow;
            TapjoyUnity.TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
            TapjoyUnity.TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
            TapjoyUnity.TJPlacement.OnRewardRequest -= HandleOnRewardRequest;
            TapjoyUnity.TJPlacement.OnVideoStart -= HandleVideoStart;
            TapjoyUnity.TJPlacement.OnVideoError -= HandleVideoError;
            TapjoyUnity.TJPlacement.OnVideoComplete -= HandleVideoComplete;
            TapjoyUnity.Tapjoy.OnAwardCurrencyResponse -= HandleAwardCurrencyResponse;
            TapjoyUnity.Tapjoy.OnAwardCurrencyResponseFailure -= HandleAwardCurrencyResponseFailure;
            TapjoyUnity.Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
            TapjoyUnity.Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;
            TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
            TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;
            TapjoyUnity.Tapjoy.OnEarnedCurrency -= HandleEarnedCurrency;
        }
    }
}
