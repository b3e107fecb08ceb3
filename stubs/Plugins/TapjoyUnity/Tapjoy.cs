// Stand-in for the Tapjoy SDK (namespace TapjoyUnity): the offer wall and its placements. No
// offer wall connects here: Connect ends in OnConnectFailure and every content request in
// OnRequestFailure, each on the next frame as the SDK would report them; no content is ever
// ready, shown, or awarded.
using System;
using UnityEngine;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static event Action OnConnectSuccess;
        public static event Action OnConnectFailure;
        public static event Action<string, int> OnAwardCurrencyResponse;
        public static event Action<string> OnAwardCurrencyResponseFailure;
        public static event Action<string, int> OnSpendCurrencyResponse;
        public static event Action<string> OnSpendCurrencyResponseFailure;
        public static event Action<string, int> OnGetCurrencyBalanceResponse;
        public static event Action<string> OnGetCurrencyBalanceResponseFailure;
        public static event Action<string, int> OnEarnedCurrency;

        public static bool IsConnected
        {
            get { return false; }
        }

        public static void Connect()
        {
            Connect(null);
        }

        public static void Connect(string sdkKey)
        {
            Debug.Log("Tapjoy: no offer wall to connect to");
            PluginDispatcher.Post(() => { if (OnConnectFailure != null) OnConnectFailure(); });
        }

        public static void SetUserID(string userId)
        {
        }

        public static void ShowDefaultEarnedCurrencyAlert()
        {
        }
    }

    public class TJPlacement
    {
        public static event Action<TJPlacement> OnRequestSuccess;
        public static event Action<TJPlacement, string> OnRequestFailure;
        public static event Action<TJPlacement> OnContentReady;
        public static event Action<TJPlacement> OnContentShow;
        public static event Action<TJPlacement> OnContentDismiss;
        public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
        public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;
        public static event Action<TJPlacement> OnVideoStart;
        public static event Action<TJPlacement, string> OnVideoError;
        public static event Action<TJPlacement> OnVideoComplete;

        readonly string name;

        TJPlacement(string name)
        {
            this.name = name;
        }

        public static TJPlacement CreatePlacement(string name)
        {
            return new TJPlacement(name);
        }

        public string GetName()
        {
            return name;
        }

        public void RequestContent()
        {
            PluginDispatcher.Post(() => { if (OnRequestFailure != null) OnRequestFailure(this, "Tapjoy is not connected"); });
        }

        public bool IsContentReady()
        {
            return false;
        }

        public bool IsContentAvailable()
        {
            return false;
        }

        public void ShowContent()
        {
        }
    }

    public class TJActionRequest
    {
        public void Completed()
        {
        }
    }
}
