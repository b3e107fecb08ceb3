/*
 * Drives the confirmation dialog for exchanging coins for medals. Start picks the coin_item row
 * with shop_id 1000 whose id matches confirm.shopItemNo, subscribes, stores the row and fills the
 * text. OK checks the player's coin total against the price and requests the master server. That
 * reply publishes the medal request with the item id, and its once-only result runs
 * RequestComplete to refresh the screen and open the completion view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Kuchen;

namespace Modal
{
	/// <summary>
	/// きんのたま購入確認Modalの制御スクリプト（メダル購入用）
	/// </summary>
	[RequireComponent (typeof(ModalItemBuyConfirm))]
	public class ModalItemBuyConfirmMedal : ModalItemBuyConfirmBase
	{
		/// <summary>マスタデータ</summary>
		CoinItem masterData;

		/// <summary>
		/// 初期化
		/// </summary>
		private void Start()
		{
			// Rows are filtered to shop_id 1000 first, so an id that belongs to another shop does
			// not match.
			List<Dictionary<string, string>> coinItemList =
				GameData.masterData.GetList("coin_item").
				FindAll(d => d["shop_id"].ToInt() == 1000);

			Dictionary<string, string> coinItem =
				coinItemList.Find(d => d["id"].ToInt() == confirm.shopItemNo);
			SetSubscribe();
			// masterData is assigned after SetSubscribe; the MasterServer handler reads
			// masterData.id only when its reply arrives.
			masterData = (CoinItem)coinItem;
			SetView();
		}

		/// <summary>
		/// 購読メッセージ登録
		/// </summary>
		private void SetSubscribe()
		{
			this.Subscribe("Shop.Api.Result.MasterServer", () =>
			{
				this.Publish("Shop.Api.Request.ModalItemBuyConfirmMedal", new Dictionary<string, object>
				{
					{ "id", masterData.id}
				});
			});
			SubscribeEventOnce.Once(this.Subscribe("Shop.Api.Result.ModalItemBuyConfirmMedal", () =>
			{
				StartCoroutine("RequestComplete");
			}));
		}

		/// <summary>
		/// 画面の設定
		/// </summary>
		private void SetView()
		{
			confirm.textConfirm.text = L10nuGUI.Format("きんのたま <color=#ffd800>{0}</color>こで\nメダル <color=#ffd800>{1}</color>枚を購入しますか？",
				masterData.coin_price, masterData.num);

			confirm.buttonOk.onClick.AddListener(OnClickOk);
		}

		/// <summary>
		/// パラメータバリデートチェック
		/// </summary>
		/// <returns>true:バリデートチェックOK false:バリデートチェックNG</returns>
		private bool IsValidate()
		{
			// Equal amounts pass: a coin total of 100 against a price of 100 returns true.
			if (GameData.userData.GetInt(Api.Key.CoinSum) >= masterData.coin_price)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// OKボタンをタップ
		/// </summary>
		private void OnClickOk()
		{
			// When coins are short the tap does nothing, and the buttons stay enabled.
			if (!IsValidate()) { return; }

			confirm.buttonOk.enabled	= false;
			this.Publish("Button.SetEnabled", false);

			// コイン購入用サーバ接続
			this.Publish("Shop.Api.Request.MasterServer");
		}

		/// <summary>
		/// リクエスト完了
		/// </summary>
		/// <returns>The complete.</returns>
		private IEnumerator RequestComplete()
		{
			// Toppageのアイテム情報を更新する
			this.Publish("Item.Event.Result.Complete");
			// One frame separates each refresh message from the next step.
			yield return null;
			this.Publish("HeaderMenu.Refresh");

			yield return null;

			//ボタンを有効にする
			confirm.buttonOk.enabled = true;
			this.Publish("Button.SetEnabled", true);

			// パラメータの再取得
			ReflectParameter();

			OpenComplete();
		}
	}
}
