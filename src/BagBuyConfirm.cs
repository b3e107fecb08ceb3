/*
 * Asks whether to spend gold balls on bags and runs the purchase against the server. Display
 * stores the price and record id, and enables OK only if the balance covers the price.
 * OnClickButton2 then starts ExchangeExe, which refreshes master data, sends ConsumeCoin, copies
 * the returned balances into user data and opens BagBuyComplete. The static pushTrigger blocks
 * further OK and close taps while a purchase runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BagBuyConfirm : DialogBase
{
	private int buyCount;
    private int buyRecordId;
    private int exchangeGold = 0;
	/// <summary>
	/// Static, so shared by every instance. It stays true after a purchase until the next Display
	/// call resets it.
	/// </summary>
	static bool pushTrigger = false;

    public BagBuyConfirm()
    {
    }
    public void Display(int gold, int bag, int recordId)
    {
        exchangeGold = gold;
        buyRecordId = recordId;

        // ゴールド所持数を更新
        int coin = GameData.userData.GetInt(Api.Key.CoinSum);
        transform.Find("pos_gball/goldAmount").GetComponent<UILabel>().text = coin.ToString();
        transform.Find("string1").GetComponent<UILabel>().text = L10n.Format("きんのたま [ffd800]{0}[-]こで\nバッグ [ffd800]{1}[-]こを購入しますか？", gold, bag);
        transform.Find("string2").GetComponent<UILabel>().text = L10n.Get("きんのたま所持数");

        buyCount = bag;

        // 表示OKボタンを押せるかチェック
        GameObject okButton = transform.Find("button2").gameObject;
        okButton.SetActive(checkExchange());

		pushTrigger = false;
	}

    private bool checkExchange()
    {
        int coin = GameData.userData.GetInt(Api.Key.CoinSum);
        // Equal amounts pass: a balance of 100 against a price of 100 is enough.
        if (coin >= exchangeGold)
        {
            return true;
        }

        return false;
    }

    public void OnClickClose()
    {
        if (pushTrigger)
        {
            return;
        }
        AudioPlayer.PlaySingleSE("Cancel");

        Close(gameObject);
    }

    public void OnClickButton2()
    {
        // 交換できれば
        if (checkExchange())
        {
			if (pushTrigger)
			{
				return;
			}
			pushTrigger = true;

            AudioPlayer.PlaySE("Select");

            StartCoroutine("ExchangeExe");
        }
    }
    // 交換処理を実行する
    private IEnumerator ExchangeExe()
    {
        // マスターデータ更新
        RequestController masterReq = RequestController.Create(Api.RequestApi.MasterServer);
        masterReq.errorDialogParent = gameObject;
        yield return StartCoroutine(masterReq.SendRequest());
		// Any request error sends the game back to the Title scene instead of going on to the coin
		// request.
		if (masterReq.error)
		{
            SceneLoader.LoadLevel("Title", false);
			yield break;
		}

        // ゴールド消費リクエスト
        var reqSet = new Dictionary<string, string>();
        reqSet.Add("id", buyRecordId.ToString());
        var req = RequestController.Create(Api.RequestApi.ConsumeCoin, reqSet);
        req.errorDialogParent = gameObject;
        yield return StartCoroutine(req.SendRequest());
		if (req.error)
		{
            SceneLoader.LoadLevel("Title", false);
			yield break;
		}

        var apiResult = req.apiResult;
        // Server values replace the local balances, HP and heal time, so the next dialog and later
        // screens show current numbers.
        GameData.userData.Set(Api.Key.CoinPurchase, apiResult["coin_purchase"]);
        GameData.userData.Set(Api.Key.CoinGive, apiResult["coin_give"]);
        GameData.userData.Set(Api.Key.CoinSum, apiResult["coin_sum"]);
        GameData.userData.Set(Api.Key.HP, apiResult["hp"]);
        GameData.userData.Set(Api.Key.LastHealTime, apiResult["last_heal_time"]);
        BargainStatus.UpdateBargainStatusFromApiResult(apiResult);

        // コイン交換完了ウインドウを表示
        GameObject dialog = DialogController.Open((transform.parent.gameObject).transform.parent.gameObject, "Bag/BagBuyComplete");
		BagBuyComplete panelScript = dialog.transform.Find(DialogBase.childName).GetComponent<BagBuyComplete>();
		panelScript.Display(buyCount);

        // 自分のダイアログのみ閉じる
        base.Close(gameObject);
    }
}
