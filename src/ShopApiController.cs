/*
 * Bridges shop screens and the server API layer over Kuchen publish/subscribe topics. Awake
 * registers pairs of handlers. Each "Shop.Api.Request.*" topic is relayed to a "Request.*" topic,
 * and the matching "Respose.*" reply becomes a "Shop.Api.Result.*" publish. For purchases,
 * UserInfoUpdate first writes the returned coins, medals, HP, cards, characters, items and
 * adult-character rows into GameData.userData. Starter set and coin campaign replies are wrapped
 * in controller objects and stored with "Topic.Temp.Set". Later active or controller requests read
 * them back through "Topic.Temp.Request" without a server call.
 */
using UnityEngine;
using System.Collections.Generic;
using Kuchen;

/// <summary>购入处理控制器</summary>
public class ShopApiController : MonoBehaviour {

	private void Awake() {
		SetSubscribe();
	}

	private void SetSubscribe() {
		//マスター取得
		this.Subscribe<Dictionary<string, object>> ( "Shop.Api.Request.MasterServer", (apiParam) =>	{
			// The incoming parameters are not forwarded, so the master request always goes out
			// with an empty dictionary.
			this.Publish("Request.MasterServer", new Dictionary<string, object>());
		});
		this.Subscribe<Dictionary<string, object>> ( "Respose.MasterServer", (response) =>	{
			// The response body is dropped, and listeners get only a payload-free completion
			// signal.
			this.Publish("Shop.Api.Result.MasterServer");
		});

		// 特定商取引法に基づく表記
		this.Subscribe("Shop.Api.Request.LegalInfo", () =>	{
			this.Publish("Request.LegalInfo", new Dictionary<string, object>());
		});
		this.Subscribe<Dictionary<string, object>> ( "Respose.LegalInfo", (response) =>	{
			// Unlike the master reply, the legal-info response is passed through unchanged to the
			// result listeners.
			this.Publish("Shop.Api.Result.LegalInfo", response);
		});

		//1-1 所持品を購入 確認ポップアップ表示前API呼出
		this.Subscribe<Dictionary<string, object>> ( "Shop.Api.Request.ModalItemBuyConfirmBag", (apiParam) =>	{
			// The bag flow and the medal flow both send to Request.ConsumeCoin and both listen on
			// Respose.ConsumeCoin.
			this.Publish("Request.ConsumeCoin", apiParam);
		});
		this.Subscribe<Dictionary<string, object>> ( "Respose.ConsumeCoin", (response) =>	{
			// User data is updated before the result is published, so listeners reading GameData
			// see the post-purchase coin and item values.
			UserInfoUpdate(response);
			this.Publish("Shop.Api.Result.ModalItemBuyConfirmBag");
		});

		//1-2 メダルを使って購入	確認ポップアップ表示前API呼出
		this.Subscribe<Dictionary<string, object>> ( "Shop.Api.Request.ModalItemBuyConfirmMedal", (apiParam) =>	{
			this.Publish("Request.ConsumeCoin", apiParam);
		});
		this.Subscribe<Dictionary<string, object>> ( "Respose.ConsumeCoin", (response) =>	{
			UserInfoUpdate(response);
			this.Publish("Shop.Api.Result.ModalItemBuyConfirmMedal");
		});

		//1-3 通常で購入（確認ポップアップ表示前API呼出）
		this.Subscribe<Dictionary<string, object>> ( "Shop.Api.Request.ModalItemBuyConfirmCoin", (apiParam) =>	{
			// The plain purchase uses Request.ItemBuy rather than ConsumeCoin.
			this.Publish("Request.ItemBuy", apiParam);
		});
		this.Subscribe<Dictionary<string, object>> ( "Respose.ItemBuy", (response) =>	{
			UserInfoUpdate(response);
			this.Publish("Shop.Api.Result.ModalItemBuyConfirmCoin");
		});

		//2-1 スターターセット（情報取得）
		this.Subscribe("Shop.Api.Request.PackageDeal", () =>	{
			this.Publish("Request.GetPackageDeal");
		});
		this.Subscribe<Dictionary<string, object>> ( "Respose.GetPackageDeal", (response) =>	{
			// A controller is built even when the reply has no package_deal, and the parameterless
			// Initialize is used for that case.
			StarterSetController controller = new StarterSetController();
			if( response.ContainsKey("package_deal") ) {
				// The value must be a Dictionary<string, object>; any other type makes this cast
				// throw.
				Dictionary<string, object> packageDeal = (Dictionary<string, object>)response["package_deal"];
				controller.Initialize(packageDeal);
			} else {
				controller.Initialize();
			}
			// The active flag and controller are stored before the result is published, so a
			// result listener can query them right away.
			this.Publish<string, bool>("Topic.Temp.Set", "PackageDealActive", controller.isActive);
			this.Publish<string, StarterSetController>("Topic.Temp.Set", "PackageDeal", controller);
			this.Publish("Shop.Api.Result.PackageDeal");
		});

		// スターターセットが提示されているか
		this.Subscribe("Shop.Api.Request.StarterSetActive", () =>	{
			// The stored value comes back on Topic.Temp.Result.PackageDealActive, handled just
			// below, and is re-published as the shop result.
			this.Publish<string>("Topic.Temp.Request", "PackageDealActive");
		});
		this.Subscribe<bool> ( "Topic.Temp.Result.PackageDealActive", (response) =>	{
			this.Publish<bool>("Shop.Api.Result.StarterSetActive", response);
		});

		// スターターセットの情報を呼び出す
		this.Subscribe("Shop.Api.Request.StarterSetController", () =>	{
			// This reads the controller cached by the GetPackageDeal handler; nothing is fetched
			// from the server here.
			this.Publish<string>("Topic.Temp.Request", "PackageDeal");
		});
		this.Subscribe<StarterSetController> ( "Topic.Temp.Result.PackageDeal", (response) =>	{
			this.Publish<StarterSetController>("Shop.Api.Result.StarterSetController", response);
		});

		// スターターセットを購入
		this.Subscribe<Dictionary<string, object>> ( "Shop.Api.Request.ModalItemBuyConfirmSet", (apiParam) =>	{
			this.Publish("Request.BuyPackageDeal", apiParam);
		});
		this.Subscribe<Dictionary<string, object>> ( "Respose.BuyPackageDeal", (response) =>	{
			UserInfoUpdate(response);
			// スターターセットの購入履歴を保存する
			GameData.userData.additionalStore["isStarterSet"] = false;
			this.Publish("Shop.Api.Result.ModalItemBuyConfirmSet");
		});

		//3-1 コインキャンペーン（情報取得）
		this.Subscribe("Shop.Api.Request.CoinAddition", () =>	{
			this.Publish("Request.GetCoinAddition");
		});
		this.Subscribe<Dictionary<string, object>> ( "Respose.GetCoinAddition", (response) =>	{
			// Mirrors the starter set handling: a missing coin_addition key still yields an
			// initialized controller whose isActive is cached.
			CoinAdditionController controller = new CoinAdditionController();
			if( response.ContainsKey("coin_addition") ) {
				Dictionary<string, object> coinAddition = (Dictionary<string, object>)response["coin_addition"];
				controller.Initialize(coinAddition);
			} else {
				controller.Initialize();
			}
			// Stores the flag and controller for the CoinAdditionActive and CoinAdditionController
			// requests below.
			this.Publish<string, bool>("Topic.Temp.Set", "CoinAdditionActive", controller.isActive);
			this.Publish<string, CoinAdditionController>("Topic.Temp.Set", "CoinAddition", controller);
			this.Publish("Shop.Api.Result.CoinAddition");
		});

		// コインキャンペーンが提示されているか
		this.Subscribe("Shop.Api.Request.CoinAdditionActive", () =>	{
			this.Publish<string>("Topic.Temp.Request", "CoinAdditionActive");
		});
		this.Subscribe<bool> ( "Topic.Temp.Result.CoinAdditionActive", (response) =>	{
			this.Publish<bool>("Shop.Api.Result.CoinAdditionActive", response);
		});

		// コインキャンペーンの情報を呼び出す
		this.Subscribe("Shop.Api.Request.CoinAdditionController", () =>	{
			this.Publish<string>("Topic.Temp.Request", "CoinAddition");
		});
		this.Subscribe<CoinAdditionController> ( "Topic.Temp.Result.CoinAddition", (response) =>	{
			this.Publish<CoinAdditionController>("Shop.Api.Result.CoinAdditionController", response);
		});

		//4-1 メンテ中かどうか（情報取得）
		this.Subscribe<Dictionary<string, object>> ( "Shop.Api.Request.MaintenanceStatus", (apiParam) =>	{
			this.Publish("Request.MaintenanceStatus", apiParam);
		});
		this.Subscribe<Dictionary<string, object>> ( "Respose.MaintenanceStatus", (response) =>	{
			// A reply without "message" is reported as string.Empty, so listeners always receive a
			// string.
			string resultStr = response.ContainsKey("message") ? response["message"].ToString() : string.Empty;
			this.Publish<string>("Shop.Api.Result.MaintenanceStatus", resultStr);
		});
	}

	/// <summary>ユーザーデータ更新</summary>
	private void UserInfoUpdate(Dictionary<string, object> apiResult) {
		//コイン・メダルの更新
		if (apiResult.ContainsKey((string)Api.Key.CoinPurchase))
		{
			// Each field is copied only when its key is in the response, so a partial response
			// leaves the other user values untouched.
			GameData.userData.Set(Api.Key.CoinPurchase, apiResult[(string)Api.Key.CoinPurchase]);
		}
		if (apiResult.ContainsKey((string)Api.Key.CoinGive))
		{
			GameData.userData.Set(Api.Key.CoinGive, apiResult[(string)Api.Key.CoinGive]);
		}
		if (apiResult.ContainsKey((string)Api.Key.CoinSum))
		{
			GameData.userData.Set(Api.Key.CoinSum, apiResult[(string)Api.Key.CoinSum]);
		}
		if (apiResult.ContainsKey((string)Api.Key.Medal))
		{
			GameData.userData.Set(Api.Key.Medal, apiResult[(string)Api.Key.Medal]);
		}

		//HP LastHealTimeの更新
		if (apiResult.ContainsKey((string)Api.Key.HP))
		{
			GameData.userData.Set(Api.Key.HP, apiResult[(string)Api.Key.HP]);
		}
		if (apiResult.ContainsKey((string)Api.Key.LastHealTime))
		{
			GameData.userData.Set(Api.Key.LastHealTime, apiResult[(string)Api.Key.LastHealTime]);
		}

		//取材許可証の更新
		if (apiResult.ContainsKey((string)Api.Key.InquiryPermit))
		{
			string inquiryPermitNum = apiResult[(string)Api.Key.InquiryPermit].ToString();
			// The stored PlayerPrefs value is rewritten only when the new count differs as a
			// string.
			if (inquiryPermitNum != GamePlayerPrefs.Get(GamePlayerPrefs.InquiryPermit)) {
				GamePlayerPrefs.Save(GamePlayerPrefs.InquiryPermit, inquiryPermitNum);
			}
		}

		if (apiResult.ContainsKey((string)Api.Key.Card)) {
			// A value that is not a List<object> yields null through "as", and the whole card
			// block is skipped.
			List<object> resultCardList = apiResult["card"] as List<object>;
			if (resultCardList != null) {
				foreach (Dictionary<string, object> card in resultCardList) {
					// Cards are written into the user's card list with "id" as the match key.
					GameData.userData.SetListValue(Api.Key.Card, card, "id");
					string equipCardId = GameData.userData.GetString(Api.Key.EquipCardID);	//今カードをId
					// When the updated card is the equipped one, its "lv" is copied to
					// EquipCardLevel. For example, equipped id "12" and a returned card with id 12
					// and lv 5 set EquipCardLevel to 5.
					if (card["id"].ToString() == equipCardId) {
						//装備カードは同じIDの場合レベルだけ更新する
						GameData.userData.Set(Api.Key.EquipCardLevel, card["lv"]);
					}
				}
			}
		}

		//--------------------------
		//キャラクター更新
		if (apiResult.ContainsKey((string)Api.Key.Character))
		{
			List<object> resultCharacterList = apiResult["character"] as List<object>;
			if (resultCharacterList != null)
			{
				foreach (Dictionary<string, object> character in resultCharacterList)
				{
					// Each returned character is written into the character list by "id", one
					// entry at a time.
					GameData.userData.SetListValue(Api.Key.Character, character, "id");
				}
			}
		}
		//--------------------------
		//持ち物更新
		if (apiResult.ContainsKey((string)Api.Key.Item))
		{
			List<object> resultItemList = apiResult["item"] as List<object>;
			if (resultItemList != null)
			{
				foreach (Dictionary<string, object> item in resultItemList)
				{
					// Items follow the same per-entry write keyed on "id".
					GameData.userData.SetListValue(Api.Key.Item, item, "id");
				}
			}
		}
		//--------------------------
		//大人CH
		if( apiResult.ContainsKey((string)Api.Key.AdultCharacter) ) {
			//複合キーが adult_id & item_id なので
			//通常の SetListValue() が使えなくて
			//ここで条件に合致するか取得し、足りなかった場合は
			//Apiではデフォルト項目までは返って来ないので diff データから上書きして
			//追加する
			List<Dictionary<string, object>> baseAdultList = GameData.userData.GetList(Api.Key.AdultCharacter);
			List<object> diffAdultList = apiResult[(string)Api.Key.AdultCharacter] as List<object>;
			if( diffAdultList != null ) {
				foreach( Dictionary<string, object> diffAdult in diffAdultList ) {
					Dictionary<string, object> adult = baseAdultList.Find( d => {
						// Both ids on both sides go through ObjectExtensions.ToInt before
						// comparing, so stored and returned values are matched as integers.
						return ObjectExtensions.ToInt(d["adult_id"]) == ObjectExtensions.ToInt(diffAdult["adult_id"]) && ObjectExtensions.ToInt(d["item_id"]) == ObjectExtensions.ToInt(diffAdult["item_id"]);
					} );
					if( adult == null ) {
						// 初期化
						adult = UserAdultData.GetDefaultAdultCharacterData();
						adult["adult_id"] = diffAdult[ "adult_id" ];
						adult["item_id"] = diffAdult[ "item_id" ];
						adult[ "lv" ] = diffAdult[ "lv" ];
						adult[ "num" ] = diffAdult[ "num" ];
					} else {
						// dictionary の中身だけ入れ替え
						// ( ポインタ状態だといろいろ変わるので再生成 )
						adult = new Dictionary<string, object>(adult);
						adult[ "lv" ] = diffAdult[ "lv" ];
						adult[ "num" ] = diffAdult[ "num" ];
					}
					// The two-key overload of SetListValue stores the row matched on adult_id and
					// item_id together.
					GameData.userData.SetListValue(Api.Key.AdultCharacter, adult, "adult_id", "item_id");
				}
			}
		}

		//--------------------------
		//エール枠情報更新
		GameData.userData.SetYellSeatInfo(apiResult);
		//--------------------------
		// 解放済みエール枠状況更新
		if (apiResult.ContainsKey("yell_seat_release_list")) {
			// The value is cast directly to List<object>, so a non-list value throws here.
			UserAdultData.SetYellSeatData((List<object>)apiResult["yell_seat_release_list"]);
		}

		//-------------------------
		// 安値交渉の情報を更新
		BargainStatus.UpdateBargainStatusFromApiResult(apiResult);
	}
}
