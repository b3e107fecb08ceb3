/*
 * Dialog helpers on top of GachaDataApply. OpenDialogGachaConfirm checks a draw through
 * GachaStatusFactory, then opens either a shortage dialog or a confirm dialog and passes the draw
 * details into its GachaConfirmBase before calling Draw. makeDetail lists totalGachaResult, and
 * the static RefreshGacha refreshes every GachaLocalize under UI Root.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class GachaDialog : GachaDataApply
{
	public List<Dictionary<string, object>> totalGachaResult = null;

	// dialog

	protected void OpenDialogGachaConfirm(GameObject parentObject, GachaMaster gachaMaster, int num, CloseGachaResult closeGachaResult = null, bool isRetry = false)
	{
		GachaStatusFactory.GachaStatus gachaStatus = GachaStatusFactory.Make(gachaMaster, num);
		if (!gachaStatus.isGachaExec())
		{
			// The shortage dialog opens under this dialog, while the confirm dialog below opens
			// under parentObject.
			SEPlay("Error");
			// 足りなかったら特設dialogを出す
			var shortageObject = DialogController.Open(gameObject, gachaStatus.GetShortagePrefabPath(), false);

			switch (gachaMaster.GetEnumGachaType())
			{
				// Only for the two bargain types is the shortage prefab's GachaConfirmBase filled
				// in and drawn; for other types the opened prefab gets nothing further.
				case GachaMaster.GachaType.BargainSilver:
				case GachaMaster.GachaType.BargainGold:
					var BargainChildObject = shortageObject.transform.FindChild(DialogBase.childName).gameObject;
					GachaConfirmBase BargainChildConfirm = BargainChildObject.GetComponent<GachaConfirmBase>();
					BargainChildConfirm.parentObject = parentObject;
					BargainChildConfirm.gachaMaster = gachaMaster;
					BargainChildConfirm.gachaNum = num;
					BargainChildConfirm.closeGachaResult = closeGachaResult;
					BargainChildConfirm.Draw();
					break;
			}
		}
		else
		{
			string voice = gachaStatus.GetVoice();
			// An empty voice name means no voice is played.
			if (voice != string.Empty)
				VoicePlay(voice);
			var createdObject = DialogController.Open(parentObject, gachaStatus.GetDialogPrefabPath(), false);
			var childObject = createdObject.transform.FindChild(DialogBase.childName).gameObject;
			GachaConfirmBase childConfirm = childObject.GetComponent<GachaConfirmBase>();
			childConfirm.parentObject = parentObject;
			childConfirm.gachaMaster = gachaMaster;
			childConfirm.gachaNum = num;
			childConfirm.closeGachaResult = closeGachaResult;
			// Every field is assigned before Draw, since Draw reads gachaMaster and gachaNum.
			childConfirm.isRetry = isRetry;
			childConfirm.Draw();
		}
	}

	protected void makeDetail(GameObject go)
	{
		// Nothing happens until results have been collected into totalGachaResult.
		if (totalGachaResult == null)
			return;
		AudioPlayer.PlaySE("Select");
		GameObject createdObject = DialogController.Open(gameObject, "Gacha/GachaResultList", false);
		GameObject childObject = createdObject.transform.FindChild(DialogBase.childName).gameObject;
		GachaResultList childConfirm = childObject.GetComponent<GachaResultList>();
		childConfirm.gachaResultList = totalGachaResult;
		childConfirm.Draw();
	}

	/**
	 * UI Rootの子ノードをすべてしらみつぶしてGachaLocalizeというコンポーネントを持っているノードすべてをRefreshする
	 */
	public static void RefreshGacha()
	{
		// findでのノード検索は非アクティブだと取得できないためせざるを得ない
		var uiRootObject = GameObject.Find("UI Root");
		if (uiRootObject == null)
			return;
		// Passing true makes GetComponentsInChildren include inactive objects.
		var gachaLocalizeObjects = uiRootObject.transform.GetComponentsInChildren<GachaLocalize>(true);
		if (gachaLocalizeObjects.Length == 0)
			return;
		foreach (var gachaLocalizeObject in gachaLocalizeObjects)
			gachaLocalizeObject.Refresh();
	}
}
