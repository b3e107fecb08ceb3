/*
 * Shows the confirmation panel for a bargain gacha draw and plugs bargain-specific hooks into the
 * shared gacha flow of GachaConfirmBase. Draw builds a fresh BargainStatus and checks that the
 * bargain is still open. It then shows either the start panel or the point-shortage panel,
 * depending on whether the held points cover the price, and finally adds the tension gauge once.
 * The button handlers either close the panel and reload the parent BargainTop, or hand off to that
 * parent to open the point gacha. The overrides supply the request, the retry rule, the error
 * dialog and whether a result changes user info.
 */
using UnityEngine;
using System.Collections.Generic;

public class BargainConfirm : GachaConfirmBase
{

    public GameObject tentionGagePrefab;
    public Vector3 postionTentionGage = new Vector3(0.0f, -40.0f, 1f);

    private BargainStatus bargainStatus;
    /// <summary>
    /// Set once the gauge has been created, so repeated Draw calls on this instance add only one
    /// gauge.
    /// </summary>
    private bool isTenstionGage;

    public override void Draw()
    {
        // Rebuilt on each Draw so that the checks below read the current master and user data.
        bargainStatus = new BargainStatus();

        // Closes the panel and reloads the parent when the bargain is no longer available.
        ValidateBargain();
        
        if (bargainStatus.isUserGachaExec(gachaMaster))
        {
            ViewGachaStart();
        }
        else
        {
            ViewPointShortage();
        }

		// Runs after the panel is chosen because ViewPointShortage moves postionTentionGage to y
		// 120, so on the shortage panel the gauge sits higher than the default y -40.
		if(!isTenstionGage) {
			GameObject go = (GameObject)GameObject.Instantiate(tentionGagePrefab);
			go.transform.parent = this.transform;
			go.transform.localPosition = postionTentionGage;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			BargainTentionGage gage = go.GetComponent<BargainTentionGage>();
			gage.Draw(-1);
			isTenstionGage = true;
		}
    }

    private void ViewGachaStart()
    {
        GameObject textChild = transform.FindChild("GachaStart").gameObject;
        GameObject rabel = textChild.transform.FindChild("text").gameObject;
        UILabel label1 = rabel.transform.FindChild("label1").GetComponent<UILabel>();
        UILabel label3 = rabel.transform.FindChild("label3").GetComponent<UILabel>();

        label1.text = L10n.Format("{0}に突入しますか？", gachaMaster.GetGachaName());
        label3.text = L10n.Format("みさえテンション 1回 [ffd800]{0}pt[-]", gachaMaster.price);

        // ガチャスタートボタン
        GameObject buttonStart = transform.FindChild("GachaStart/button2").gameObject;
        // button2 starts the draw through the base GachaStart, while button1 cancels and reloads
        // the parent.
        UIEventListener.Get(buttonStart).onClick = GachaStart;
        // ガチャキャンセルボタン
        GameObject buttonCancel = transform.FindChild("GachaStart/button1").gameObject;
        UIEventListener.Get(buttonCancel).onClick = CloseAndReload;
        
        textChild.SetActive(true);
    }

    private void ViewPointShortage()
    {
        GameObject textChild = transform.FindChild("Shortage").gameObject;
        
        // とじるボタン
        GameObject buttonClose = transform.FindChild("Shortage/button3").gameObject;
        UIEventListener.Get(buttonClose).onClick = CloseAndReload;
        // ポイント購入ボタン
        GameObject buttonPointShopping = transform.FindChild("Shortage/button4").gameObject;
        UIEventListener.Get(buttonPointShopping).onClick = CloseAndGacha;
        
        // 表記
        UILabel label3 = textChild.transform.FindChild("string3").GetComponent<UILabel>();
        UILabel label4 = textChild.transform.FindChild("string4").GetComponent<UILabel>();
        
        // ガチャ用ポイント
        int userPoint = GameData.userData.GetInt(Api.Key.BargainPoint);
        int gachaPrice = gachaMaster.price;
        // プレミアムガチャボタン
        List<Dictionary<string, string>> masterBargainPoints = GameData.masterData.GetList("bargain_point");
        // Takes the first bargain_point master entry whose type is 1 and shows its min_point as
        // the amount the premium gacha yields.
        BargainPoint premiumGachaPoint = (BargainPoint)masterBargainPoints.Find(
			(Dictionary<string, string> d)=> {
            	return int.Parse(d["type"].ToString()) == 1;
            });
        
        // Shows how many points are missing; for example, a price of 100 with 30 points held gives
        // 70.
        label3.text = L10n.Format("あと {0}pt 足りないよ！", gachaPrice - userPoint);
        label4.text = L10n.Format("プレミアムガチャで {0}pt ゲット！", premiumGachaPoint.min_point);
        
        textChild.SetActive(true);
        // Changed before Draw creates the gauge, so the gauge is placed at y 120 here; the field
        // keeps this value for later Draw calls on this instance.
        postionTentionGage = new Vector3(0.0f, 120.0f, 1f);
    }

    /// <summary>
    /// Returns true while the bargain is enabled; otherwise it closes through CloseAndReload and
    /// returns false, which GachaStartPre passes on.
    /// </summary>
    private bool ValidateBargain() {
        if (bargainStatus.IsBargainEnable())
        {
            return true;
        }
        CloseAndReload(this.gameObject);
        return false;
    }

    public void CloseAndReload(GameObject go)
    {
        // Ignores the click while a draw is running, as flagged by isGachaExec from the base
        // class.
        if (isGachaExec) return;
        AudioPlayer.PlaySE("Select");

        // Reload runs before Close so the parent list reflects the latest state; a parent without
        // BargainTop is simply closed.
        BargainTop bargainTop = parentObject.GetComponent<BargainTop>();
        if (bargainTop != null)
        {
            bargainTop.Reload();
        }
        base.Close(go);
    }

    public void CloseAndGacha(GameObject go)
    {
        // Leaves closing to the parent's CloseAndGacha; this panel does not close itself here.
        if (isGachaExec) return;
        BargainTop bargainTop = parentObject.GetComponent<BargainTop>();
        bargainTop.CloseAndGacha();
    }

    /// <summary>
    /// Checks availability again right before the draw request, since the daily switch time may
    /// have passed after Draw ran.
    /// </summary>
    public override bool GachaStartPre()
    {
        return ValidateBargain();
    }
    
    public override void ClickCloseGachaResult()
    {
        BargainTop bargainTop = parentObject.GetComponent<BargainTop>();
        if (bargainTop != null)
        {
            bargainTop.Reload();
        }  
    }

    /// <summary>
    /// Offers a retry when the points still collectable today plus the points held reach the price;
    /// for example, daily max 500, total 450, held 60 and price 100 give 50 + 60 = 110 ≥ 100, so
    /// true.
    /// </summary>
    public override bool ViewGachaRetry(GachaMaster gachaMaster)
    {
        return bargainStatus.isOpenGacha(gachaMaster);
    }
    
    protected override GameObject ApiParentGameObject()
    {
        return parentObject;
    }

    // ガチャの前準備
    protected override RequestController GetRequestController()
    {
        // Sends the gacha type from the master and the number of draws, both as strings.
        Dictionary<string, string> parameters = new Dictionary<string, string>() {
            { "type", gachaMaster.gacha_type },
            { "num", gachaNum.ToString() }
        };
        return RequestController.Create(Api.RequestApi.BargainGacha, parameters);
    }
    
    /// <summary>
    /// Only GachaBargainComplete is handled, by showing the completion dialog and returning true;
    /// every other code returns false.
    /// </summary>
    protected override bool ApiErrorDialog(Api.FailedCode failedCode)
    {
        switch (failedCode)
        {
            case Api.FailedCode.GachaBargainComplete:
                GachaCompleteDialog(ApiParentGameObject());
                return true;
            default:
                break;
        }
        return false;
    }

    GameObject GachaCompleteDialog(GameObject parent)
    {
        GameObject dialog = DialogController.Open(parent, "Common");

        DialogCommon controller = dialog.transform.FindChild(DialogBase.childName).GetComponent<DialogCommon>();
        
        // ポストなし限定ガチャ対応
        if(!isRetry) {
            // On a first draw, closing the dialog reloads the parent BargainTop; during a retry no
            // close callback is set.
            controller.closeDialogResult = ClickCloseGachaResult;
        }

        controller.Display(L10n.Format("{0}で\n\nこれ以上は引けないよ", gachaMaster.GetGachaName()));

        return dialog;
    }
    
    /// <summary>
    /// Returns true at the first prize whose kind is Cosplay, Item or Adult; entries lacking kind
    /// are skipped, and an empty list gives false.
    /// </summary>
    protected override bool IsUserInfoUpdate(List<Dictionary<string, object>> gachaResultPrize)
    {
        foreach (var g in gachaResultPrize)
        {
            if (!g.ContainsKey("kind"))
            {
                continue;
            }
            switch ((ItemType.Kind)g["kind"].ToInt())
            {
                case ItemType.Kind.Cosplay:
                case ItemType.Kind.Item:
                case ItemType.Kind.Adult:
                    return true;
                default:
                    continue;
            }
        }
        return false;
    }
}
