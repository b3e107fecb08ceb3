/*
 * Drives the confirmation dialog for buying the starter set with coins. Awake subscribes and Start
 * requests the StarterSetController. Its reply stores the controller and builds the text, adding a
 * warning when a cosplay in the set would push an owned card past its max level. On OK with too
 * few coins, this dialog closes and the shortage modal opens. Otherwise the master server is
 * requested; its reply sends the set id with offset 0 and limit 1, and the once-only result runs
 * RequestComplete.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Kuchen;

namespace Modal
{
	/// <summary>
	/// きんのたま購入確認Modalの制御スクリプト（スターターセット購入用）
	/// </summary>
	[RequireComponent (typeof(ModalItemBuyConfirm))]
	public class ModalItemBuyConfirmSet : ModalItemBuyConfirmBase
	{
		/// <summary>スターターセットマスタデータ</summary>
		private StarterSetController starterSetController;
		
		#region Override
		protected override void OnAwake()
		{
			SetSubscribe();
		}
		#endregion

		#region Subscribe
		/// <summary>
		/// 購読メッセージ登録
		/// </summary>
		private void SetSubscribe()
		{
			this.Subscribe<StarterSetController>("Shop.Api.Result.StarterSetController", controller =>
			{
				starterSetController = controller;
				SetView();
			});

			this.Subscribe("Shop.Api.Result.MasterServer", () =>
			{
				this.Publish(
					"Shop.Api.Request.ModalItemBuyConfirmSet",
					new Dictionary<string, object>()
					{
						{"id", starterSetController.id},
						{"offset", 0},
						{"limit", 1},
					}
				);
			});

			SubscribeEventOnce.Once(this.Subscribe("Shop.Api.Result.ModalItemBuyConfirmSet", () =>
			{
				StartCoroutine("RequestComplete");
			}));
		}
		#endregion
		
		/// <summary>
		/// 初期化
		/// </summary>
		private void Start()
		{
			this.Publish("Shop.Api.Request.StarterSetController");
		}
		
		/// <summary>
		/// 画面の設定
		/// </summary>
		private void SetView()
		{
			confirm.textConfirm.text = L10nuGUI.Format("きんのたま <color=#ffd800>{0}</color>こで\n{1}を購入しますか？",
			                                           starterSetController.price,
			                                           starterSetController.starterSetName);

			// 上限Lvを超えるコスプレがある場合
			if (IsCosplayLevelLimitOver())
			{
				confirm.textConfirm.text += "\n" + L10n.Get("※上限Lvを超えてしまうため\n無効になるコスプレがあります。");
			}

			confirm.buttonOk.onClick.AddListener(OnClickOk);
		}

		/// <summary>
		/// パラメータバリデートチェック（価格）
		/// </summary>
		/// <returns>true:バリデートチェックOK false:バリデートチェックNG</returns>
		private bool IsValidatePrice()
		{
			// A coin total equal to the price passes.
			if (GameData.userData.GetInt(Api.Key.CoinSum) >= starterSetController.price)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 上限Lvを超えるコスプレがあるかチェック
		/// </summary>
		private bool IsCosplayLevelLimitOver()
		{
			// cosplayIdList maps card ids to values that are added to the card's level; a null or
			// empty list means no warning.
			if (starterSetController.cosplayIdList != null &&
			    starterSetController.cosplayIdList.Count > 0)
			{
				foreach (KeyValuePair<string, object> kv in starterSetController.cosplayIdList)
				{
					// Cards the player does not own return null and are skipped.
					Dictionary<string, object> card = GameData.userData.GetListValue(Api.Key.Card, "id", kv.Key.ToString());
					if (card != null)
					{
						CosplayBase master = (CosplayBase)GameData.masterData.GetList("cosplay_base").
											 Find(d => d["card_id"].ToInt() == kv.Key.ToInt());
						// Example: a card at lv 8 with a value of 3 and a max level of 10 gives 11
						// > 10, so the warning shows; the first such card ends the search.
						if (card["lv"].ToInt() + kv.Value.ToInt() > master.GetMaxLevel())
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// OKボタンをタップ
		/// </summary>
		private void OnClickOk()
		{
			// バリデートOK判定
			if (!IsValidatePrice())
			{ 
				// 所持コインが不足している場合

				// アイテム不足モーダル表示
				this.Publish("Topic.Temp.Set", "ModalItemShortage", ModalItemShortage.ShortageKind.Coin);
				// The shortage kind is set as a temp topic before this dialog closes and the
				// shortage modal opens.
				this.Publish("Modal.Close");

				this.Publish<string>("Modal.Open", ButtonModalOpen.Modal.ModalItemShortage.ToString());
			}
			else// バリデートチェックOKなら、購入実行
			{
				// ボタンを無効
				confirm.buttonOk.enabled	= false;
				// Buttons stay disabled until RequestComplete turns them back on.
				this.Publish("Button.SetEnabled", false);

				// スターターセット購入用サーバ接続
				this.Publish("Shop.Api.Request.MasterServer");
			}
		}
		
		/// <summary>
		/// リクエスト完了
		/// </summary>
		/// <returns>The complete.</returns>
		private IEnumerator RequestComplete()
		{
			// Toppageのアイテム情報を更新する
			this.Publish("Item.Event.Result.Complete");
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
