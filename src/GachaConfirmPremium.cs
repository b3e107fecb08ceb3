/*
 * Single-draw confirmation paid in coins. It inherits Draw and the completion dialog from
 * GachaConfirmNormal and overrides only the currency-specific parts. The held amount is the coin
 * total, the request goes to GachaCoin, the heading uses the LabelPGacha node, and a coin shortage
 * opens the gold dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaConfirmPremium : GachaConfirmNormal
{
   	//////////////////////////////////
   	// GachaConfirmNormalのオーバーライド用

   	protected override int playerAmount()
   	{
   		return GameData.userData.GetInt(Api.Key.CoinSum);
   	}

	protected override RequestController GetRequestController()
	{
		var apiParam = new Dictionary<string, string>
		{
			{ "num", gachaNum.ToString() }
		};
		return RequestController.Create(Api.RequestApi.GachaCoin, apiParam);
	}

	protected override void SetL10nText()
   	{
		// 個別setting
		UILabel LabelPGacha = transform.FindChild("BG/LabelPGacha").GetComponent<UILabel>();
		UILabel ViewNeedAmountBG = transform.FindChild("BG/ViewNeedAmountBG").GetComponent<UILabel>();
		UILabel Label = transform.FindChild("BG/Label").GetComponent<UILabel>();
		UILabel Amount = transform.FindChild("BG/ViewAmountBG/Amount").GetComponent<UILabel>();
		LabelPGacha.text = L10n.Format("{0}を回しますか？", gachaMaster.GetGachaName());
		ViewNeedAmountBG.text = L10n.Format("[ffd605]{0}[-] かい きんのたま [ffd605]{1}[-] こ", gachaNum.ToString(), gachaMaster.price * gachaNum);
		Label.text = L10n.Get("きんのたま所持数");
		Amount.text = playerAmount().ToString();
    }	

	// サーバーエラーでタグのエラーコードに対してのエラー解析

	protected override bool ApiErrorDialog(Api.FailedCode failedCode)
	{
		// Codes not listed return false, leaving them unhandled here.
		switch (failedCode)
		{
		// タグエラー:素材不足
		case Api.FailedCode.GachaCoinMinus:
			DialogController.Open(ApiParentGameObject(), "Gold/GoldShortage", false);
			return true;
		case Api.FailedCode.GachaCoinComplete:
			GachaCompleteDialog(ApiParentGameObject());
			return true;
		default:
			return false;
		}
	}
}
