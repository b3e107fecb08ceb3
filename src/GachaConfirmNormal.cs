/*
 * Single-draw confirmation paid in medals. Draw wires the close button, fills the labels through
 * the overridable SetL10nText, and shows the OK button only when GachaStatusFactory reports that
 * the draw can run. Subclasses change the currency by overriding playerAmount, SetL10nText,
 * GetRequestController and ApiErrorDialog, while reusing Draw and GachaCompleteDialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaConfirmNormal : GachaConfirmBase
{
	// UIイベント登録

	public override void Draw()
	{
		var parentNode = gameObject.transform.FindChild("BG").gameObject;

		var buttonOff = parentNode.transform.FindChild("ButtonClose").gameObject;
		UIEventListener.Get(buttonOff).onClick = Close;

		// 文章の取得
		SetL10nText();

		var buttonOn = parentNode.transform.FindChild("ButtonOk").gameObject;
		// OK starts hidden so a draw the status rejects cannot be started; it is shown and bound
		// to GachaStart only inside the check.
		buttonOn.SetActive(false);
		GachaStatusFactory.GachaStatus gachaStatus = GachaStatusFactory.Make(gachaMaster, gachaNum);
		if (gachaStatus.isGachaExec())
		{
			buttonOn.SetActive(true);
			UIEventListener.Get(buttonOn).onClick = GachaStart;
		}
	}

	////////////////////////////////////
	// ここから先は、Normal, Premiumで共通するものは書いてない

   	protected virtual void SetL10nText()
   	{
   		// 個別setting
		UILabel LabelGacha = transform.FindChild("BG/LabelGacha").GetComponent<UILabel>();
		UILabel ViewNeedAmountBG = transform.FindChild("BG/ViewNeedAmountBG").GetComponent<UILabel>();
		UILabel Label = transform.FindChild("BG/Label").GetComponent<UILabel>();
		UILabel Amount = transform.FindChild("BG/ViewAmountBG/Amount").GetComponent<UILabel>();
		LabelGacha.text = L10n.Format("{0}を回しますか？", gachaMaster.GetGachaName());
		// The first value is the draw count and the second is price times gachaNum; 3 draws at 100
		// medals show 300.
		ViewNeedAmountBG.text = L10n.Format("[ffd605]{0}[-] かい メダル [ffd605]{1}[-] 枚", gachaNum.ToString(), gachaMaster.price * gachaNum);
   		Label.text = L10n.Get("メダル所持数");
		Amount.text = playerAmount().ToString();
   	}

    protected GameObject GachaCompleteDialog(GameObject parent)
    {
        // The common dialog is opened under the given parent and returned to the caller; the
        // message says no costume can be levelled up until new ones are added.
        var createdObject = DialogController.Open(parent, "Common", false);
        createdObject.transform.FindChild(DialogBase.childName)
        	.GetComponent<DialogCommon>()
        	.Display(L10n.Get("レベルアップできるコスプレがないよ\n\n新しいコスプレが追加されるまで\n待ってね"));
        return createdObject;
    }

	//////////////////////////////////
	// GachaConfirm から呼ばれる

   	protected virtual int playerAmount()
   	{
   		return GameData.userData.GetInt(Api.Key.Medal);
   	}

	////////////////////////////////////////////////////////
	// GachaConfirmsBase から呼ばれる

	protected override GameObject ApiParentGameObject()
	{
		// Error dialogs open under the object that opened this confirmation, not under the
		// confirmation itself.
		return parentObject;
	}

	protected override RequestController GetRequestController()
	{
		var apiParam = new Dictionary<string, string>
		{
			{ "num", gachaNum.ToString() }
		};
		return RequestController.Create(Api.RequestApi.GachaMedal, apiParam);
	}

	// サーバーエラーでタグのエラーコードに対してのエラー解析

	protected override bool ApiErrorDialog(Api.FailedCode failedCode)
	{
		switch (failedCode)
		{
		// タグエラー:素材不足
		case Api.FailedCode.GachaMedalMinus:
			DialogController.Open(ApiParentGameObject(), "Medal/MedalShortage", false);
			return true;
		case Api.FailedCode.GachaMedalComplete:
			GachaCompleteDialog(ApiParentGameObject());
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// The prize list is ignored, and true is returned for every result.
	/// </summary>
	protected override bool IsUserInfoUpdate(List<Dictionary<string, object>> gachaResultPrize)
	{
		return true;
	}
}
