// Stand-in for the Tapjoy SDK (namespace TapjoyUnity): the offer wall and its placements. Connect
// succeeds (TapjoyComponent, which the SDK's scene holds, connects when that scene starts); a
// content request while connected finds content available and ready, and ShowContent shows it as a
// blank page that the user dismisses: OnContentShow, then OnContentDismiss a frame later. Each
// result comes on the next frame, as the SDK reports them. No offer is ever completed, so no
// currency or reward is ever reported.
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

        public static bool IsConnected { get; private set; }

        public static void Connect()
        {
            Connect(null);
        }

        public static void Connect(string sdkKey)
        {
            PluginDispatcher.Post(() =>
            {
                Debug.Log("Tapjoy: connected");
                IsConnected = true;
                if (OnConnectSuccess != null) OnConnectSuccess();
            });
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
        bool ready;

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
            PluginDispatcher.Post(() =>
            {
                if (!Tapjoy.IsConnected)
                {
                    if (OnRequestFailure != null) OnRequestFailure(this, "Tapjoy is not connected");
                    return;
                }
                ready = true;
                if (OnRequestSuccess != null) OnRequestSuccess(this);
                if (OnContentReady != null) OnContentReady(this);
            });
        }

        public bool IsContentReady()
        {
            return ready;
        }

        public bool IsContentAvailable()
        {
            return ready;
        }

        public void ShowContent()
        {
            if (!ready) return;
            ready = false;
            PluginDispatcher.Post(() =>
            {
                Debug.Log("Tapjoy: " + name + " shows a blank offer wall");
                if (OnContentShow != null) OnContentShow(this);
                PluginDispatcher.Post(() =>
                {
                    Debug.Log("Tapjoy: " + name + " dismissed, no offer completed");
                    if (OnContentDismiss != null) OnContentDismiss(this);
                });
            });
        }
    }

    // The SDK's component in its scene ("Tapjoy", which the game loads additively): connects when the
    // scene starts, with the SDK key of its settings.
    public class TapjoyComponent : MonoBehaviour
    {
        void Start()
        {
            Tapjoy.Connect();
        }
    }

    public class TJActionRequest
    {
        public void Completed()
        {
        }
    }
}
