/*
 * Runs the medal shop dialog. Awake loads every coin_item master row into CoinItem objects and
 * reads the starter-set flag. Start rearranges the shop tabs when there is no starter set, fills
 * the labels of items in shop 1000 and wires the close button. Buttons 1–5 reach OpenConfirm,
 * which opens the purchase confirmation if the coin balance covers the price and the shortage
 * dialog otherwise. The gold, bag and set tabs open another shop under PanelMenu, or LoginPanel
 * when that is absent, and then close this dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class MedalShop : DialogBase {

	private bool		isStarterSet;

	private List<CoinItem> coinItem = new List<CoinItem>();

	protected override void Awake() {
		List<Dictionary<string, string>> temp = GameData.masterData.GetList("coin_item");
		foreach (Dictionary<string, string> data in temp) {
			coinItem.Add(new CoinItem(data));
		}
		// True only when additionalStore holds "isStarterSet" and its text parses as true;
		// bool.Parse throws on text other than true or false.
		isStarterSet = GameData.userData.additionalStore.ContainsKey("isStarterSet") && bool.Parse(GameData.userData.additionalStore["isStarterSet"].ToString());
	}

	protected override void Start() {

		if (!isStarterSet) {
			// Without a starter set, the three remaining tabs are spaced 230 apart around the
			// centre and the set tab is hidden.
			transform.Find("goldButton" ).transform.localPosition = new Vector3(-230, 178, 0);
			transform.Find("medalButton" ).transform.localPosition = new Vector3(0, 178, 0);
			transform.Find("bagButton" ).transform.localPosition = new Vector3(230, 178, 0);
			transform.Find ("setButton").gameObject.SetActive (false);
		}

		UILabel desc;
		UILabel numLabel;
		UILabel priceLabel;

		int shopTypeId = ShopTypeId();

		foreach (CoinItem ci in coinItem) {
			if (ci.shop_id == shopTypeId) {
				// The button index is the item id minus the shop id; for example, item 1003 in
				// shop 1000 fills button3. An item with no matching button makes FindChild return
				// null, and the .gameObject access then throws.
				numLabel = transform.FindChild(string.Format("button{0}/label", ci.id - shopTypeId)).gameObject.GetComponent<UILabel>();
				desc = transform.FindChild(string.Format("button{0}/description", ci.id - shopTypeId)).gameObject.GetComponent<UILabel>();
				priceLabel = transform.FindChild(string.Format("button{0}/price", ci.id - shopTypeId)).gameObject.GetComponent<UILabel>();
				numLabel.text = L10n.Format("{0}枚",ci.num.ToString());
				desc.text = "";
				priceLabel.text = ci.coin_price.ToString();
			}
		}
		// 閉じるボタンイベントリスナー設定
		GameObject buttonClose = transform.FindChild("BG/Button").gameObject;
		UIEventListener.Get(buttonClose).onClick = Close;
	}

	/// <summary>
	/// The override plays a close voice before closing; OnClickClose calls base.Close directly, so
	/// the voice is not played twice.
	/// </summary>
	public override void Close(GameObject go) {
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		base.Close(go);
	}
	public void OnClickClose() {
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		base.Close(this.gameObject);
	}

	/// <summary>
	/// Buttons 1–5 map to items 1001–1005 through OpenConfirm.
	/// </summary>
	public void OnClickButton1() {
		OpenConfirm(1);
	}
	public void OnClickButton2() {
		OpenConfirm (2);
	}
	public void OnClickButton3() {
		OpenConfirm(3);
	}
	public void OnClickButton4() {
		OpenConfirm(4);
	}
	public void OnClickButton5() {
		OpenConfirm(5);
	}

	public void OnClickGoldButton() {
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.GoldBall);
		// Falling back to LoginPanel lets the gold shop open from either scene layout.
		GameObject panelMenu = GameObject.Find("PanelMenu");
		if (panelMenu == null) {
			panelMenu = GameObject.Find("LoginPanel");
		}

		DialogController.Open(panelMenu, "Gold/GoldShop", false);
		base.Close(this.gameObject);
	}

	public void OnClickBagButton() {
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Bag);
		GameObject panelMenu = GameObject.Find("PanelMenu");
		if (panelMenu == null) {
			panelMenu = GameObject.Find("LoginPanel");
		}
		 
		DialogController.Open(panelMenu, "Bag/BagShop", false);
		base.Close(this.gameObject);
	}

	public void OnClickSetButton() {
		// The set shop opens only when the starter-set flag is true, even if the button is
		// pressed.
		if (isStarterSet) {
			GameObject panelMenu = GameObject.Find("PanelMenu");
			if (panelMenu == null) {
				panelMenu = GameObject.Find("LoginPanel");
			}

			DialogController.Open(panelMenu, "Set/SetShop", false);
			base.Close(this.gameObject);
		}
	}
	private void OpenConfirm(int num){

		// ショップ分と所持金を取得
		int shopTypeId = ShopTypeId();
		int gold = GameData.userData.GetInt(Api.Key.CoinSum);

		foreach (CoinItem ci in coinItem) {
			// 商品IDと保持金を比較。足りていたら商品購入確認画面を開く。
			if(ci.id - shopTypeId == num && gold >= ci.coin_price){
				SEPlay("Select");
				// The confirmation is parented to this dialog's parent, not to this dialog.
				GameObject ocObject = DialogController.Open(transform.parent.gameObject,"Medal/MedalBuyConfirm", false);
				MedalBuyConfirm medalBuyConfirm = ocObject.transform.Find("DialogChild").GetComponent<MedalBuyConfirm>();
				medalBuyConfirm.Display(ci.coin_price, ci.num, ci.id);
				return;
			}
		}
		// Reached both when no item matched the index and when the balance was short; both cases
		// show GoldShortage.
		SEPlay ("Error");
		// 保持金が足りなかった場合
		DialogController.Open(this.gameObject,"Gold/GoldShortage", false);
	}

	private int ShopTypeId() {
		// The base id 1000 is shared by Start and OpenConfirm when mapping buttons to items.
		return 1000;
	}
}
