/*
 * Base for gacha dialogs that reload gacha data from the server. ApplyGachaData is a coroutine: it
 * posts applyGachaDataSet to the GachaData API, stores the remaining draw counts, replaces gacha
 * master entries, resets the parameters and then raises isApplyGachaData, which subclasses poll in
 * Update. CheckGachaTimeOver opens an expiry dialog whose callback, RefreshGachaMaster, fills the
 * parameters and restarts that coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class GachaDataApply : DialogBase
{
	/// <summary>
	/// False while a refresh is pending or has failed; true only after ApplyGachaData finishes,
	/// until a consumer clears it.
	/// </summary>
	protected bool isApplyGachaData = false;
	/// <summary>
	/// Sent as-is as the GachaData request parameters; callers set entries before starting
	/// ApplyGachaData, and a successful run puts all four back to "0".
	/// </summary>
	protected Dictionary<string, string> applyGachaDataSet = new Dictionary<string, string>
	{
		{ "gacha_last_count_medal", "0" },
		{ "gacha_last_count_coin", "0" },
		{ "box_gacha_id_medal", "0" },
		{ "box_gacha_id_coin", "0" }
	};

	protected enum GachaCountType
	{
		One = 0,
		Many = 1
	}

	/**
	 * gacha_last_count_medal, gacha_last_count_coinを使って可能な回数を計算する
	 */
	protected int LastGachaCount(GachaMaster gachaMaster, GachaCountType gachaCountType)
	{
		if (gachaCountType == GachaCountType.One)
			return 1;

		// The result is the smallest of three limits; for example, settlement_num 10, stored count
		// 7, and 250 medals at price 50 (5 affordable) give 5.
		int lastCount = 0;
		int having = 0;
		switch (gachaMaster.GetEnumGachaType())
		{
			case GachaMaster.GachaType.Medal:
				// 残り所持回数
				lastCount = Mathf.Min(gachaMaster.settlement_num, GameData.userData.additionalStore[Api.Key.GachaLastCountMedal].ToInt());
				// 何回回すことが出きるか
				having = Mathf.FloorToInt(GameData.userData.GetInt(Api.Key.Medal) / gachaMaster.price);
				// 少ないほうを返す
				return Mathf.Min(lastCount, having);
			case GachaMaster.GachaType.Coin:
				// 残り所持回数
				lastCount = Mathf.Min(gachaMaster.settlement_num, GameData.userData.additionalStore[Api.Key.GachaLastCountCoin].ToInt());
				// 何回回すことが出きるか
				having = Mathf.FloorToInt(GameData.userData.GetInt(Api.Key.CoinSum) / gachaMaster.price);
				return Mathf.Min(lastCount, having);
			default:
				// Gacha types other than medal and coin allow a single draw.
				return 1;
		}
	}

	/**
	 * サーバーから新しいガチャマスターを取得する
	 */
	protected IEnumerator ApplyGachaData()
	{
		isApplyGachaData = false;

		var req = RequestController.Create(Api.RequestApi.GachaData, applyGachaDataSet);
		req.errorDialogParent = gameObject;
		yield return StartCoroutine(req.SendRequest());

		// エラーだったらタイトルへ戻る
		if (req.error)
		{
			SceneLoader.LoadLevel("Title", false);
			yield break;
		}

		// ガチャを回した回数
		if (req.apiResult.ContainsKey(Api.Key.GachaLastCountMedal))
			GameData.userData.additionalStore[Api.Key.GachaLastCountMedal] = req.apiResult[Api.Key.GachaLastCountMedal];
		if (req.apiResult.ContainsKey(Api.Key.GachaLastCountCoin))
			GameData.userData.additionalStore[Api.Key.GachaLastCountCoin] = req.apiResult[Api.Key.GachaLastCountCoin];

		// [1] ガチャを常時更新しているため、gacha_master_dataだけは早急にupdateする
		if (req.apiResult.ContainsKey(Api.Key.GachaMasterData))
		{
			var gachaMasterDic = req.apiResult[Api.Key.GachaMasterData] as Dictionary<string, object>;
			foreach (var gachaMasterData in gachaMasterDic)
				GameData.masterData.UpdateMasterData(gachaMasterData.Key, gachaMasterData.Value);
		}

		// Resetting stops the next request from repeating the refresh flags or box ids.
		applyGachaDataSet["gacha_last_count_medal"] = "0";
		applyGachaDataSet["gacha_last_count_coin"] = "0";
		applyGachaDataSet["box_gacha_id_medal"] = "0";
		applyGachaDataSet["box_gacha_id_coin"] = "0";

		// ここから下はapplyGachaDataがすべて終わったタイミングで行う
		isApplyGachaData = true;
		yield break;
	}

	// 期間のチェックをする(期間外ならダイアログをつくって、そのダイアログがバナー情報を再取得する)
	protected bool CheckGachaTimeOver(GachaMaster gachaMaster, GameObject parent)
	{
		if (gachaMaster.isEnable())
			return true;

		var createdObject = DialogController.Open(parent, "Gacha/GachaTimeOver", false);
		var GachaTimeOver = createdObject.transform.FindChild(DialogBase.childName).GetComponent<GachaTimeOver>();
		GachaTimeOver.gachaRefresh = RefreshGachaMaster;
		GachaTimeOver.Draw();
		return false;
	}

	// [1] 一覧を再読み込みする
	protected void RefreshGachaMaster()
	{
		// Cleared first so pollers wait for the new request instead of acting on an earlier
		// completion.
		isApplyGachaData = false;

		// ガチャ上限追加をFLG
		applyGachaDataSet["gacha_last_count_medal"] = "1";
		applyGachaDataSet["gacha_last_count_coin"] = "1";

		var gachaMasterList = GameData.masterData.GetList("gacha_master");
		// When several masters share a type, the one later in the list fills that id slot.
		foreach (GachaMaster gachaMaster in gachaMasterList)
		{
			switch (gachaMaster.GetEnumGachaType())
			{
				case GachaMaster.GachaType.Coin:
					applyGachaDataSet["box_gacha_id_coin"] = gachaMaster.id.ToString();
					break;
				case GachaMaster.GachaType.Medal:
					applyGachaDataSet["box_gacha_id_medal"] = gachaMaster.id.ToString();
					break;
			}
		}
		StartCoroutine("ApplyGachaData");
	}
}
