/*
 * Drives the confirmation dialog for buying coins with real money through the store purchase flow.
 * On awake it finds the payment_coin master row whose id matches confirm.shopItemNo and registers
 * its subscriptions. Start then requests the bonus controller, and that reply fills the text and
 * wires the buttons. OK requests the master server, whose reply runs ItemBuyStart to launch the
 * store purchase. A successful receipt is hashed and sent to the server, and the once-only result
 * subscription runs ItemBuyComplete to refresh data and reset the buttons. The callbacks set on
 * PurchaseController are cleared on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Kuchen;

namespace Modal
{
	/// <summary>
	/// きんのたま購入確認Modalの制御スクリプト（きんのたま購入用）
	/// </summary>
	[RequireComponent (typeof(ModalItemBuyConfirm))]
	public class ModalItemBuyConfirmCoin : ModalItemBuyConfirmBase
	{
		/// <summary>きんのたましょっぷマスタデータ</summary>
		private PaymentCoin paymentCoin;

		/// <summary>おまけコントローラ</summary>
		private CoinAdditionController coinAdditionController;

		#region Override
		protected override void OnAwake()
		{
			// The id column is compared as an integer, so a row stored as "12" matches shopItemNo
			// 12.
			paymentCoin =
				(PaymentCoin)GameData.masterData.GetList("payment_coin").
				Find(d => d["id"].ToInt() == confirm.shopItemNo
			);
			// Subscribing in awake puts the handlers in place before Start publishes the
			// CoinAdditionController request.
			SetSubscribe();
		}
		#endregion

		private void Start()
		{
			// The reply reaches the subscription registered in SetSubscribe, which calls SetView;
			// the text and buttons are not set until then.
			this.Publish("Shop.Api.Request.CoinAdditionController");
		}

		private void SetView()
		{
			confirm.textConfirm.text = L10nuGUI.Format("きんのたま <color=#ffd800>{0}</color>こを購入しますか？", paymentCoin.coin_num);

			// 決済画面の表示
			confirm.textConfirm.text += "\n" + L10n.Get("決済画面に移動します");

			// おまけアクティブの場合
			if (coinAdditionController.IsActive())
			{
				// The bonus is looked up by this package's payment_coin id, so each package can
				// carry its own amount.
				int additionAmount = coinAdditionController.AdditionAmount(paymentCoin.id);
				confirm.textConfirm.text += "\n" + L10n.Format("+今回はオマケ {0}こ付！", additionAmount.ToString());
				confirm.textConfirm.text += "\n" + "\n" + string.Format("<size=24><color=#D2D2D2FF>{0}</color></size>", L10n.Get("※おまけは、じゅしん箱から受け取れます。\n※おまけは「無償」に分類されます。"));
			}

			// デバッグ用購入ボタン
			if (confirm.buttonDebugBuy != null)
			{
				confirm.buttonDebugBuy.onClick.AddListener(OnClickDebugBuy);
				confirm.buttonDebugBuy.enabled = true;
			}

			// The callbacks are set before Resume, so results that arrive after resuming go to
			// CallbackPurchaseSucceed and CallbackPurchaseFailed.
			PurchaseController.SetCallback(CallbackPurchaseSucceed, CallbackPurchaseFailed);
			PurchaseController.Resume();


			confirm.buttonOk.onClick.AddListener(OnClickOk);
		}

		/// <summary>
		/// OKボタンをタップ
		/// </summary>
		private void OnClickOk()
		{
			// The buttons stay disabled until a later path turns them back on: the failure
			// callback, CanMakePurchase returning false, or ItemBuyComplete.
			confirm.buttonOk.enabled	= false;
			this.Publish("Button.SetEnabled", false);

			// 購入用サーバ接続
			this.Publish("Shop.Api.Request.MasterServer");
		}

		/// <summary>
		/// 課金成功通知
		/// </summary>
		private void CallbackPurchaseSucceed(string receipt)
		{
			// The transaction backdrop is shown before the receipt is checked, so with an empty
			// receipt the method returns with nothing sent and the backdrop still shown.
			OpenTransactionBackDialog();

			if (string.IsNullOrEmpty(receipt))
			{
				return;
			}

			Dictionary<string, object> requestParams = new Dictionary<string, object>();
			// The hash is the MD5 of the receipt followed by a fixed suffix, written as hex; it is
			// sent together with the raw receipt.
			string hashSource = string.Format("{0}.RECEIPT_HASH_SALT", receipt);
			requestParams["receipt_data"] = receipt;
			requestParams["receipt_hash"] = Util.BytesToHexString(Util.CalculateMD5(hashSource));
			this.Publish("Shop.Api.Request.ModalItemBuyConfirmCoin", requestParams);
		}

		/// <summary>
		/// 課金失敗通知
		/// </summary>
		private void CallbackPurchaseFailed(string message)
		{
			// アイテム購入確認モーダルを閉じる
			this.Publish("Modal.Close");

			// 課金失敗モーダル表示
			// チケット番号確認を案内。
			if (message.ToInt () == 9004)
			{
				// Code 9004 gets the error variant with support guidance; every other code gets
				// the plain message.
				this.Publish("Error.WithMessageAndSupport",  UtilLanguage.GetTextPurchaseFailed(message));
			}
			else
			{
				this.Publish("Error.WithMessage", UtilLanguage.GetTextPurchaseFailed(message));
			}
			// ボタンを有効にする
			this.Publish("Button.SetEnabled", true);

			// UMA連携（課金失敗時）
			Dictionary<string, string> paramUMA = new Dictionary<string, string>();
			// The failure status and product id are sent to the server without waiting for a
			// reply.
			paramUMA.Add("status", message);
			paramUMA.Add("product_id", paymentCoin.product_id.ToString());
			RequestController.SendOnly(Api.RequestApi.ReceiptFailed, paramUMA);
		}
		#region Subscribe
		/// <summary>
		/// 購読メッセージ登録
		/// </summary>
		private void SetSubscribe()
		{
			this.Subscribe<CoinAdditionController>("Shop.Api.Result.CoinAdditionController", controller => 
			{
				coinAdditionController = controller;
				SetView();
			});
			this.Subscribe("Shop.Api.Result.MasterServer", () =>
			{
				StartCoroutine("ItemBuyStart");
			});
			// Unlike the two subscriptions above, this one is wrapped in SubscribeEventOnce.Once.
			SubscribeEventOnce.Once(this.Subscribe("Shop.Api.Result.ModalItemBuyConfirmCoin", () =>
			{
				StartCoroutine("ItemBuyComplete");
			}));
		}
		#endregion

		#region Coroutine
		/// <summary>
		/// 目的物入手処理開始
		/// </summary>
		private IEnumerator ItemBuyStart()
		{
			// When purchases cannot be made, the buttons disabled in OnClickOk are turned back on
			// and no purchase starts.
			if (!PurchaseController.CanMakePurchase())
			{
				// ボタンを有効にする
				confirm.buttonOk.enabled	= true;
				this.Publish("Button.SetEnabled", true);
				yield break;
			}

			OpenTransactionBackDialog();

			// One frame passes after the backdrop is shown, and only then does the store purchase
			// start with this package's product_id.
			yield return null;
			PurchaseController.Excecution(paymentCoin.product_id);
		}

		/// <summary>
		/// 目的物入手処理終了
		/// </summary>
		/// <returns>The coroutine.</returns>
		private IEnumerator ItemBuyComplete()
		{
			// The grant is reported to PurchaseController first; the one-frame yields that follow
			// space out the refresh messages.
			PurchaseController.OnSucceedGrant();
			yield return null;

			// Toppageのアイテム情報を更新する
			this.Publish("Item.Event.Result.Complete");
			yield return null;
			this.Publish("HeaderMenu.Refresh");
			yield return null;

			// 問い合わせパーミッション
			// (チケット番号で問い合わせる方法を覚えてもらう。）
			GamePlayerPrefs.Save(GamePlayerPrefs.InquiryPermit, "1");

			// 完了Alert表示
			Dictionary<string, string> viewMessage = UtilLanguage.GetTextPurchaseSucceed();
			// UtilLanguage returns the alert text as a dictionary with title and body keys.
			Binding.AlertView(viewMessage["title"], viewMessage["body"]);
			CloseTransactionBackDialog();

			// ボタンを有効にする
			confirm.buttonOk.enabled = true;
			this.Publish("Button.SetEnabled", true);

			// パラメータの再取得
			ReflectParameter();

			// OpenComplete runs last, after the buttons are re-enabled and the parameters are
			// reloaded.
			OpenComplete();
		}
		#endregion
		
		#region Private Methods
		private void OpenTransactionBackDialog()
		{
			confirm.purchaseTransactionBack.SetActive(true);
		}
		
		private void CloseTransactionBackDialog()
		{
			confirm.purchaseTransactionBack.SetActive(false);
		}
		#endregion

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		private void OnDestroy()
		{
			// Clears the callbacks set in SetView, so PurchaseController keeps none for this
			// destroyed object.
			PurchaseController.ClearCallback();
		}
	}
}
