/*
 * Confirms a medal purchase paid with the player's coin balance, then runs it against the server.
 * Display records the price, medal count and record id, shows the current coin sum, and hides the
 * exchange button when that sum is below the price. Pressing exchange sets the static pushTrigger,
 * which blocks further exchange presses and the close button until the next Display call clears
 * it. ExchangeExe refreshes master data, sends the consume request, copies the returned balances
 * into user data, then opens the completion dialog and closes this one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// メダル交換確認画面
/// </summary>
public class MedalBuyConfirm : DialogBase
{
	// 交換枚数
	private int buyCount;
	// きんのたま交換数
	private int exchangeGold;
	// 交換レコード
	private int buyRecordId;
	
	/// <summary>
	/// ダイアログの表示
	/// </summary>
	/// <param name="gold">Gold.</param>
	/// <param name="medal">Medal.</param>
	/// <param name="recordId">Buy record identifier.</param>
	public void Display(int gold, int medal, int recordId)
	{
		// Kept for checkExchange, which re-tests the balance on every exchange press; the record
		// id is sent with the consume request.
		exchangeGold = gold;
		buyRecordId = recordId;
		
		//MenuInfo
		int buyGold = GameData.userData.GetInt(Api.Key.CoinSum);
		transform.Find("pos_gball/goldAmount").GetComponent<UILabel>().text = buyGold.ToString();
		transform.Find("pos_gball/Label").GetComponent<UILabel>().text = L10n.Get("きんのたま所持数");
		
		//Message
		UILabel message = transform.FindChild("string1_1").GetComponent<UILabel>();
		message.text = L10n.Format("きんのたま [ffd800]{0}[-]こで\nメダル [ffd800]{1}[-]枚を購入しますか？", gold, medal);
		
		//購入枚数
		buyCount = medal;
		
		//交換ボタンの選択
		GameObject exchangeButton = transform.Find("button2").gameObject;
		
		// For example, a coin sum of 50 against a price of 60 hides the button, while a sum of
		// exactly 60 shows it.
		exchangeButton.SetActive(checkExchange());
		// This is the only place the flag returns to false, so the buttons respond again only
		// after a new Display call.
		pushTrigger=false;
	}
	
	/// <summary>
	/// 交換ボタンの表示を確認する
	/// </summary>
	/// <returns>The exchange.</returns>
	private bool checkExchange()
	{
		// きんのたま残
		int gold = GameData.userData.GetInt(Api.Key.CoinSum);
		return gold >= exchangeGold;
	}
	
	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public void OnClickClose()
	{
		// 二重交換
		if(pushTrigger) {
			return;
		}
		
		AudioPlayer.PlaySingleSE("Cancel");
		Close(gameObject);
	}
	
	/// <summary>
	/// 交換する
	/// </summary>
	public void OnClickButton2()
	{
		// きんのたま残
		if (checkExchange()) {
			// 二重交換
			if(pushTrigger) {
				return;
			}
			pushTrigger=true;
			
			AudioPlayer.PlaySE("Select");
			StartCoroutine("ExchangeExe");
		}
	}
	
	/// <summary>
	/// 交換中.
	/// </summary>
	IEnumerator ExchangeExe()
	{
		// マスターデータ初期化
		RequestController req = RequestController.Create(Api.RequestApi.MasterServer);
		req.errorDialogParent = gameObject;
		yield return StartCoroutine(req.SendRequest());
		
		if (req.error) {
			// 通信エラー時はタイトル画面に戻る処理を行う
			SceneLoader.LoadLevel("Title", false);
			yield break;
		}
		
		// 交換に必要なパラメータ
		Dictionary<string, string> dataSet = new Dictionary<string, string>();
		
		// 通信
		dataSet.Add("id", buyRecordId.ToString());
		req = RequestController.Create(Api.RequestApi.ConsumeCoin, dataSet);
		
		req.errorDialogParent = gameObject;
		yield return StartCoroutine(req.SendRequest());
		
		if (req.error) {
			// 通信エラー時はタイトル画面に戻る処理を行う
			SceneLoader.LoadLevel("Title", false);
			yield break;
		}
		
		Dictionary<string, object> apiResult = req.apiResult;
		
		// userデータの更新
		GameData.userData.Set(Api.Key.CoinPurchase, apiResult["coin_purchase"]);
		GameData.userData.Set(Api.Key.CoinGive, apiResult["coin_give"]);
		// The balances come straight from the consume response, so the completion dialog's Display
		// reads the updated coin sum.
		GameData.userData.Set(Api.Key.CoinSum, apiResult["coin_sum"]);
		GameData.userData.Set(Api.Key.Medal, apiResult["medal"]);
		
		BargainStatus.UpdateBargainStatusFromApiResult(apiResult);

		// ダイアログで確認する
		var parent = transform.parent.gameObject.transform.parent;
		// The completion dialog is attached two levels above this dialog's transform, not under
		// this dialog.
		var child = DialogController.Open(parent.gameObject, "Medal/MedalBuyComplete", false);
		var panelScript = child.transform.Find("DialogChild").GetComponent<MedalBuyComplete>();
		panelScript.Display(buyCount);
		
		base.Close(gameObject);
	}
	
	/// <summary>
	/// Static, so one flag is shared by every MedalBuyConfirm instance.
	/// </summary>
	private static bool pushTrigger = false;
}
