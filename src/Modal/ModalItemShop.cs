/*
 * Switches the shop modal between four sections and drives its optional tab bar. On awake the
 * section lists and tabs are hidden and subscriptions are set. Start requests the temp topic
 * parameters and the starter-set flag. The parameters give the section type and whether tabs show,
 * after which SetView and SetViewTab run. The flag moves the main tab group, shows or hides the
 * sale-set tab and redraws the tabs. A TabModal message closes this modal and opens the modal for
 * the chosen tab, in its tab or no-tab form.
 */
using UnityEngine;
using System.Collections.Generic;
using Kuchen;

namespace Modal
{
	/// <summary>
	/// ショップのModalの制御スクリプト
	/// </summary>
	public class ModalItemShop : ModalBase
	{
		/// <summary>ショップタイプ</summary>
		public enum ShopType 
		{
			/// <summary>
			/// Values travel as ints in the shopType parameter (Coin 0, Medal 1, Bag 2, Set 3), so
			/// the order must match what ModalItemShopBase sends.
			/// </summary>
			Coin,
			Medal,
			Bag,
			Set
		}

		public GameObject shopCoin;
		public GameObject shopMedal;
		public GameObject shopBag;
		public GameObject shopSet;
		public GameObject shopCoinPlus;
		public GameObject shopSaleSet;

		public GameObject tabs;
		public GameObject tabMain;
		public GameObject tabSaleSet;

		public ButtonStateImageChanger changerCoin;
		public ButtonStateImageChanger changerMedal;
		public ButtonStateImageChanger changerBag;
		public ButtonStateImageChanger changerSet;

		/// <summary>ショップタイプ</summary>
		private ShopType shopType;
		/// <summary>タブ表示フラグ</summary>
		private bool isTab;

		#region override
		
		/// <summary>
		/// 初期化
		/// </summary>
		protected override void OnAwake()
		{
			// ショップリストを非表示
			shopCoin.SetActive(false);
			shopMedal.SetActive(false);			
			shopBag.SetActive(false);

			// タブを非表示
			tabs.SetActive(false);

			SetSubscribe();
		}

		#endregion

		#region private メソッド

		/// <summary>
		/// 購読メッセージ登録
		/// </summary>
		private void SetSubscribe()
		{
			this.Subscribe<bool>("Shop.Api.Result.StarterSetActive", flg =>
			{
				SetStarterSet(flg);
			});
			// The parameters carry shopType as an int and isTab as a bool; both are stored before
			// the view and tabs are redrawn.
			this.Subscribe<Dictionary<string, object>>("Topic.Temp.Result.ModalItemShop", receivedParams =>
			{
				// 受け取ったインスタンスパラメータを格納
				shopType = (ShopType)receivedParams["shopType"].ToInt();
				isTab = receivedParams["isTab"].ToBool();

				SetView();
				SetViewTab();
			});
			this.Subscribe<ButtonTab.TabNo>("TabModal", tabNo =>
			{
				TabEvent(tabNo);
			});
		}

		#endregion

		#region private メソッド

		private void Start()
		{
			// Topicパラメータ取得
			this.Publish("Topic.Temp.Request", "ModalItemShop");
			this.Publish("Shop.Api.Request.StarterSetActive");
		}

		/// <summary>
		/// 特別セット セクションの表示OFF
		/// </summary>
		/// <param name="flg">If set to <c>true</c> flg.</param>
		private void SetStarterSet(bool flg)
		{
			// 特別セットタブ判定（すでに購入していないか？）
			if (flg)
			{ 
				// 特別セットタブ表示
				tabMain.transform.localPosition = new Vector2(-110.0f, 200.0f);
				// The branch above moves the main tabs to x -110 to sit beside this tab; the else
				// branch returns them to x 0.
				tabSaleSet.SetActive(true);
			}
			else
			{ 
				// 特別セットタブ非表示
				tabMain.transform.localPosition = new Vector2(0.0f, 200.0f);
				tabSaleSet.SetActive(false);
			}

			// タブボタンを再描画
			SetViewTab();
		}
		
		/// <summary>
		/// 画面の設定
		/// </summary>
		private void SetView()
		{
			// Only the section matching shopType is active; Coin also shows the coin-plus panel
			// and Set the sale-set panel.
			shopCoin.SetActive(shopType == ShopType.Coin);
			shopMedal.SetActive(shopType == ShopType.Medal);
			shopBag.SetActive(shopType == ShopType.Bag);

			shopSet.SetActive(shopType == ShopType.Set);

			shopCoinPlus.SetActive(shopType == ShopType.Coin);
			shopSaleSet.SetActive(shopType == ShopType.Set);
		}

		/// <summary>
		/// タブ画面の設定
		/// </summary>
		private void SetViewTab()
		{
			// isTab stays false until the parameters arrive, so a SetStarterSet call that comes
			// earlier only hides the tabs.
			tabs.SetActive(isTab);

			if (!isTab) { return; }

			// Only tab buttons whose objects are active are updated, so an inactive tab keeps its
			// previous image.
			if (changerCoin.gameObject.activeSelf) 
				changerCoin.StateChange(shopType == ShopType.Coin ? ButtonStateImageChanger.State.On : ButtonStateImageChanger.State.Off);
			if (changerMedal.gameObject.activeSelf) 
				changerMedal.StateChange(shopType == ShopType.Medal ? ButtonStateImageChanger.State.On : ButtonStateImageChanger.State.Off);
			if (changerBag.gameObject.activeSelf) 
				changerBag.StateChange(shopType == ShopType.Bag ? ButtonStateImageChanger.State.On : ButtonStateImageChanger.State.Off);
			if (changerSet.gameObject.activeSelf)
				changerSet.StateChange(shopType == ShopType.Set ? ButtonStateImageChanger.State.On : ButtonStateImageChanger.State.Off);
		}

		/// <summary>
		/// タブイベント
		/// </summary>
		/// <param name="tabNo"></param>
		private void TabEvent(ButtonTab.TabNo tabNo)
		{
			// 開くModalを判断
			string modal = string.Empty;
			// Each tab number picks a modal name, using the WithTab variant when tabs are shown;
			// any other number leaves modal empty, and nothing happens.
			switch (tabNo)
			{
				case ButtonTab.TabNo.Tab1:					
					if (isTab) { modal = ButtonModalOpen.Modal.ModalItemShopCoinWithTab.ToString(); }
					else { modal = ButtonModalOpen.Modal.ModalItemShopCoin.ToString(); }
					break;
				case ButtonTab.TabNo.Tab2:
					if (isTab) { modal = ButtonModalOpen.Modal.ModalItemShopMedalWithTab.ToString(); }
					else { modal = ButtonModalOpen.Modal.ModalItemShopMedal.ToString(); }
					break;
				case ButtonTab.TabNo.Tab3:
					if (isTab) { modal = ButtonModalOpen.Modal.ModalItemShopBagWithTab.ToString(); }
					else { modal = ButtonModalOpen.Modal.ModalItemShopBag.ToString(); }
					break;
				case ButtonTab.TabNo.Tab4:
					if (isTab) { modal = ButtonModalOpen.Modal.ModalItemShopSetWithTab.ToString(); }
					else { modal = ButtonModalOpen.Modal.ModalItemShopSet.ToString(); }
					break;
			}

			if (string.IsNullOrEmpty(modal)) return;

			// This modal closes before the chosen one opens, so the new one takes its place.
			this.Publish("Modal.Close");
			this.Publish<string>("Modal.Open", modal);
		}		
		#endregion
	}
}
