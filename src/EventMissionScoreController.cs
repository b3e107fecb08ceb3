/*
 * Shows the event score list as a dialog. Awake hides the result ad banner when a shared RefCache
 * flag is true, then builds one row per entry of the current score dictionary. The close button
 * reshows the banner under the same condition. OnDestroy removes the flag, so the next opening
 * reads it as false unless it is set again.
 */
using Kuchen;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スコアミッション一覧
/// </summary>
public class EventMissionScoreController : DialogBase 
{
    public GameObject missionScorePrefab;

    private const string UsingAdKey = "EventMissionScoreController.usingGoogleAdMob.ToString";

    private bool usingAd
    {
        // A missing key reads as false, which is the state after OnDestroy.
        get { return RefCache.Contains(UsingAdKey) ? RefCache.Get<string>(UsingAdKey).ToBool() : false; }
    }

    protected override void Awake()
    {
        InitializeHideAd();
        InitializeList();

        StartCoroutine("ResourcesUnloadUnusedAssets");
    }

    private void OnDestroy()
    {
        RefCache.Remove(UsingAdKey);
    }

    public void OnClickButton1()
    {
        RunDialogController.ShowDialog(gameObject);
        // Shown again only in the case where InitializeHideAd hid it.
        if (usingAd)
        {
            GoogleMobileAdsController.ShowBanner(GoogleMobileAdsController.AdTypeBanner.GameResult, null, null);
        }
    }

    private void InitializeHideAd()
    {
        if (usingAd)
        {
            GoogleMobileAdsController.HideBanner(GoogleMobileAdsController.AdTypeBanner.GameResult);
        }
    }

    private void InitializeList()
    {
        var data = RefCache.Get<Dictionary<string, object>>("runEventMissionCurrentScore");

        var scrollView = transform.Find("ScrollView");
        var uiGrid = scrollView.Find("GridList").GetComponent<UIGrid>();

        var defaultPosition = Vector3.zero;
        var defaultRotation = Quaternion.identity;
        var defaultScale = new Vector3(1.0f, 1.0f, 1.0f);
        // Backgrounds alternate starting with list_bg_1, so the first, third and fifth rows share
        // a sprite.
        var isOdd = true;

        foreach (var v in data)
        {
            var renderer = (GameObject)Instantiate(missionScorePrefab);
            var trans = renderer.transform;
            trans.parent = uiGrid.transform;
            trans.localPosition = defaultPosition;
            trans.localRotation = defaultRotation;
            trans.localScale = defaultScale;
            trans.GetComponent<UISprite>().spriteName = isOdd ? "list_bg_1" : "list_bg_2";
            trans.Find("Label").GetComponent<UILabel>().text = v.Value.ToString();
            // The key picks the icon, so key 3 gives mission_3_jp, and the value's string form
            // becomes the label.
            trans.Find("ImgIcon").GetComponent<UISprite>().spriteName = string.Format("mission_{0}_jp", v.Key);
            isOdd = !isOdd;
        }

        // Layout, scroll reset and the panel alpha change happen only after all rows exist.
        uiGrid.repositionNow = true;

        var scrollPanel = scrollView.GetComponent<UIScrollView>();
        scrollPanel.ResetPosition();

        var panel = scrollView.GetComponent<UIPanel>();
        panel.alpha = 1f;
    }

    /// <summary>
    /// 不要なアセットを開放する
    /// </summary>
    private IEnumerator ResourcesUnloadUnusedAssets()
    {
        for (var i = 0; i < 8; ++i)
        {
            yield return null;
        }

        if (!AssetSweeper.isRunning)
        {
            AssetSweeper.UnloadUnusedAssets();
        }
    }
}
