/*
 * Base for each shop section: it holds the buttons, names the section type and carries a tapped
 * item into the purchase flow. Awake subscribes to maintenance results and then calls OnAwake;
 * Start calls OnStart, where subclasses fill their buttons. A tap must pass IsValidateButtonEvent;
 * it then stores the section type and item id as the ModalItemBuyConfirm temp topic and opens the
 * next modal, age verification by default. MaintePurchase clears the flag and requests the status;
 * the reply stores the message in GameData and sets the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GalmeNo;
using Kuchen;

namespace Modal
{
	/// <summary>
	/// 各ショップ画面の制御クラス(Base)
	/// </summary>
	public abstract class ModalItemShopBase : MonoBehaviour
	{
		/// <summary>ボタンリスト</summary>
		public List<Button> buttons;		
		/// <summary>ショップ種別</summary>
		protected abstract ModalItemShop.ShopType selectedShopType { get; }	
		/// <summary>メンテナンス状態判定結果通知フラグ</summary>
		protected bool isCheckMainteStatus;
		
		#region 初期化処理

		/// <summary>
		/// 起動直後
		/// </summary>
		private void Awake()
		{
			// Subscribing before OnAwake puts the maintenance handler in place before any subclass
			// setup runs.
			SetSubscribe();
			OnAwake();
		}

		/// <summary>
		/// 派生クラスから初期化処理を受け取るためのMethod
		/// </summary>
		protected virtual void OnAwake() {}
		/// <summary>
		/// 派生クラスから初期化処理を受け取るためのMetod
		/// </summary>
		protected abstract void OnStart();

		/// <summary>
		/// 初フレーム時
		/// </summary>
		private void Start()
		{
			OnStart();
		}

		#endregion		

		#region private メソッド

		/// <summary>
		/// 購読メッセージ登録
		/// </summary>
		private void SetSubscribe()
		{
			this.Subscribe<string>("Shop.Api.Result.MaintenanceStatus", (message) =>
			{
				// The message is kept in GameData, and isCheckMainteStatus marks that a reply has
				// arrived.
				GameData.mainteMessagePurchase = message;
				isCheckMainteStatus = true;
			});
		}


		/// <summary>
		/// OkボタンのOn/Offの制御クラスのバリデートチェックメソッド
		/// </summary>
		/// <returns>true:ボタンOn false:ボタンOff</returns>
		/// <param name="buttonNo">押されたボタンに格納されている番号</param>
		protected virtual bool IsValidateButtonEvent(int buttonNo)
		{
			return true;
		}

		#endregion
		

		#region protected メソッド

		/// <summary>
		/// ボタンイベントの追加
		/// </summary>
		/// <param name="button">ボタンのGameObject</param>
		/// <param name="buttonNo">ボタンに設定する番号</param>
		protected void AddButtonEvent(Button button, int buttonNo)
		{
			// buttonNo is captured per button, so each listener checks and sends its own id.
			button.onClick.AddListener(() =>
			{
				// バリデートチェックOKなら
				if (!IsValidateButtonEvent(buttonNo)) { return; }

				// Dictionary形式でインスタンスパラメータを格納
				Dictionary<string, object> topicParams = new Dictionary<string, object>
				{
					{"shopType", (int)selectedShopType},
					{"shopItemNo", buttonNo}
				};
				// The parameters are stored before the next modal opens.
				this.Publish("Topic.Temp.Set", "ModalItemBuyConfirm", topicParams);
				OpenNextModal();
			});
		}

		/// <summary>
		/// 次に開くModalを指定するメソッド
		/// </summary>
		protected virtual void OpenNextModal()
		{
			OpenNextModalAgeVerification();
		}

		/// <summary>
		/// 年齢確認ModalをNextに指定するメソッド
		/// </summary>
		protected void OpenNextModalAgeVerification()
		{
			this.Publish<string>("Modal.Open", ButtonModalOpen.Modal.ModalItemAgeVerification.ToString());
		}

		#endregion

		/// <summary>
		/// 購入系メンテナンスが発生していないかチェック
		/// </summary>
		protected void MaintePurchase()
		{
			// Reset first, so a true value afterwards means a reply has arrived since this
			// request.
			isCheckMainteStatus = false;
			this.Publish ("Shop.Api.Request.MaintenanceStatus", 
			             new Dictionary<string, object>(){{"pattern", "1"}});
		}
	}
}
