/*
 * Coin-paid counterpart of GachaConfirmManyNormal. The held amount comes from the coin total, and
 * the labels show the coin cost. The purchase goes to the GachaCoin API with the draw count, and
 * the two coin failure codes each open their own dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaConfirmManyPremium : GachaConfirmManyNormal
{
   	protected override int playerAmount()
   	{
   		return GameData.userData.GetInt(Api.Key.CoinSum);
   	}

	protected override void SetL10nText()
	{
		// 個別setting
		UILabel LabelPGacha = transform.FindChild("BG/LabelPGacha").GetComponent<UILabel>();
		UILabel ViewNeedAmountBG = transform.FindChild("BG/ViewNeedAmountBG").GetComponent<UILabel>();
		UILabel Label = transform.FindChild("BG/Label").GetComponent<UILabel>();
		UILabel Amount = transform.FindChild("BG/ViewAmountBG/Amount").GetComponent<UILabel>();
		LabelPGacha.text = L10n.Format("{0}を回しますか？", gachaMaster.GetGachaName());
		// The second placeholder is the total cost, price times draw count; a price of 50 with 10
		// draws shows 500.
		ViewNeedAmountBG.text = L10n.Format("[ffd605]{0}[-] かい きんのたま [ffd605]{1}[-] こ", gachaNum.ToString(), gachaMaster.price * gachaNum);
		Label.text = L10n.Get("きんのたま所持数");
		Amount.text = playerAmount().ToString();
	}

	////////////////////////////////////////////////////////
	// GachaConfirmsBase から呼ばれる

	protected override RequestController GetRequestController()
	{
		var apiParam = new Dictionary<string, string>
		{
			{ "num", gachaNum.ToString() }
		};
		return RequestController.Create(Api.RequestApi.GachaCoin, apiParam);
	}

	// サーバーエラーでタグのエラーコードに対してのエラー解析

	protected override bool ApiErrorDialog(Api.FailedCode failedCode)
	{
		switch (failedCode)
		{
		// Returning true tells the caller this failure was handled here; any other code returns
		// false.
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
