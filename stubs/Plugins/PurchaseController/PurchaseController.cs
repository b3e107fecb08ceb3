// Stand-in for the native in-app purchase bridge (App Store / Google Play billing). This machine
// has no store and no one pays: every purchase ends in the failed callback with the code "0"
// (which the game shows as "purchase cancelled"). Only a test's own call to
// SucceedNextPurchase makes the next purchase succeed, with the receipt the test gives.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PurchaseController
{
    public static bool initialized { get; private set; }

    static Action<string> succeed, failed;
    static string testReceipt;

    public static void Initialize(List<string> productIds, string publicKey)
    {
        initialized = true;
    }

    /// <summary>Asks the store for the product list; the store here knows none, so the answer is empty.</summary>
    public static bool RequestProductList(Action<string> callback)
    {
        if (!initialized) return false;
        callback(string.Empty);
        return true;
    }

    public static bool CanMakePurchase()
    {
        return initialized;
    }

    public static void SetCallback(Action<string> succeed, Action<string> failed)
    {
        PurchaseController.succeed = succeed;
        PurchaseController.failed = failed;
    }

    public static void ClearCallback()
    {
        succeed = null;
        failed = null;
    }

    /// <summary>Re-delivers purchases left unfinished by an earlier run: there are none.</summary>
    public static void Resume()
    {
    }

    public static void Excecution(string productId)
    {
        Debug.Log("PurchaseController: purchase of " + productId + (testReceipt != null ? " succeeds (test)" : " not paid"));
        string receipt = testReceipt;
        testReceipt = null;
        if (receipt != null)
        {
            if (succeed != null) succeed(receipt);
        }
        else if (failed != null)
        {
            failed("0");
        }
    }

    /// <summary>Finishes the pending transaction after the server granted it.</summary>
    public static void OnSucceedGrant()
    {
    }

    /// <summary>Keeps the pending transaction for a later Resume after the server refused it.</summary>
    public static void OnFailedGrant()
    {
    }

    /// <summary>For tests only: the next Excecution succeeds with this receipt.</summary>
    public static void SucceedNextPurchase(string receipt)
    {
        testReceipt = receipt;
    }
}
