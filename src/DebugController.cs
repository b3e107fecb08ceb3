/*
 * Debug page one. Start reads the cosplay_base master list and the user's mission list into
 * drop-downs, builds an API target drop-down, shows nickname, player_id and user_id, and wires the
 * buttons. Most handlers put values into the shared dataParams, tag them with a "ptn" pattern and
 * start the inherited DebugUpdate coroutine. The notice reset and API URL handlers change only
 * local preferences and reload the title scene. cosplayBase, missionData and the popup fields are
 * set in Start and read again by the click handlers, so Start must have run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugController : DebugBase
{
	/// <summary>
	/// The data set.
	/// </summary>
	private Dictionary<string, string> dataSet;
	/// <summary>
	/// The user rank.
	/// </summary>
	private List<Dictionary<string, string>> userRank;
	/// <summary>
	/// The cosplay base.
	/// </summary>
	private List<Dictionary<string, string>> cosplayBase;
	/// <summary>
	/// The mission data.
	/// </summary>
	private Dictionary<string,object> missionData;
	/// <summary>
	/// The cosplay popup list.
	/// </summary>
	private UIPopupList cosplayPopupList;
	/// <summary>
	/// The mission popup list.
	/// </summary>
	private UIPopupList missionPopupList;
	/// <summary>
	/// The API popup list.
	/// </summary>
	private UIPopupList apiPopupList;

	/// <summary>
	/// The login data.
	/// </summary>
	public Dictionary<string, string> loginData = new Dictionary<string, string>();

	protected override void Start()
	{
		//マスターデータから情報取得
		cosplayBase = GameData.masterData.GetList("cosplay_base");

		//CPタブ
		//CPタブ ドロップダウン
		cosplayPopupList = gameObject.transform.Find("Cosplay/Popup List").GetComponent<UIPopupList>();
		// Items follow cosplayBase order, one name1 per entry; OnClickButtonAddCosplay searches
		// back by this name.
		cosplayPopupList.items = new List<string>();
		foreach(Dictionary<string, string> data in cosplayBase)
		{
			cosplayPopupList.items.Add(data["name1"]);
		}
		// The list indexer throws here if the master list is empty.
		cosplayPopupList.value = cosplayPopupList.items[0];

		//ミッションタブ
		//ミッションタブ　ドロップダウン
		missionData = GameData.userData.GetMissionList();

		missionPopupList = gameObject.transform.Find("Mission/Popup List").GetComponent<UIPopupList>();
		missionPopupList.items = new List<string>();

		missionPopupList.items.Add("ランク0(初期化)");

		// Built the same way as the rank list on Debug4: an extra rank 0 entry first, then "ランク"
		// plus each mission_rank.
		foreach(KeyValuePair<string,object> pair in missionData){
			Dictionary<string,object> temp = pair.Value as Dictionary<string,object>;
			missionPopupList.items.Add(string.Format("ランク{0}",temp["mission_rank"].ToString()));
		}
		missionPopupList.value = missionPopupList.items[0];
		
		//Api タブ
		//Api タブ　ドロップダウン
		apiPopupList = transform.Find("Api/Popup List").GetComponent<UIPopupList>();
		// Keys are single digits, and OnClickButtonSetApiUrl relies on that by reading only the
		// first character of a label.
		Dictionary<string, string> apiList = new Dictionary<string, string>()
		{
			{"0","番[STG]"},
			{"1","番[STG 確認]"},
			{"2","番[D 確認]"},
			{"3","番[開発]"},
			{"4","番[開発 確認]"},
			{"5","番[グループ]"},
			{"6","番[FREE_1]"},
			{"7","番[FREE_2]"},
			{"8","番[FREE_3]"},
			{"9","番[FREE_4]"},

		};
		apiPopupList.items = new List<string>();

		foreach(KeyValuePair<string, string> pair in apiList){
			// Each label is the key followed by its text; for example "3" and "番[開発]" give
			// "3番[開発]".
			apiPopupList.items.Add(string.Format("{0}{1}",pair.Key, pair.Value));
		}
		// The value from GetDevNo is used as a position in the item list. int.Parse throws on text
		// that is not a number, and a number outside the 10 positions makes the indexer throw.
		apiPopupList.value = apiPopupList.items[int.Parse(Config.GetDevNo())];

		//API情報
		UILabel label1 = gameObject.transform.FindChild("UserInfo/Grid/01").GetComponent<UILabel>();
		UILabel value1 = gameObject.transform.FindChild("UserInfo/Grid/01/Value").GetComponent<UILabel>();
		UILabel label2 = gameObject.transform.FindChild("UserInfo/Grid/02").GetComponent<UILabel>();
		UILabel value2 = gameObject.transform.FindChild("UserInfo/Grid/02/Value").GetComponent<UILabel>();
		UILabel label3 = gameObject.transform.FindChild("UserInfo/Grid/03").GetComponent<UILabel>();
		UILabel value3 = gameObject.transform.FindChild("UserInfo/Grid/03/Value").GetComponent<UILabel>();

		label1.text = "nickname";
		value1.text = GameData.userData.GetString(Api.Key.Nickname);

		label2.text = "player_id";
		value2.text = GameData.userData.GetString(Api.Key.PlayerID);
		
		label3.text = "user_id";
		value3.text = GameData.userData.GetString(Api.Key.UserID);

		//levelタブ
		GameObject buttonUpdateLevelPlus1 = transform.FindChild("Level/Button1").gameObject;
		UIEventListener.Get(buttonUpdateLevelPlus1).onClick = OnClickButtonUpdateLevelPlus1;

		GameObject buttonUpdateLevelNextEve = transform.FindChild("Level/Button2").gameObject;
		UIEventListener.Get(buttonUpdateLevelNextEve).onClick = OnClickButtonUpdateLevelNextEve;

		//HPタブ
		GameObject buttonRecoverHPFull = transform.FindChild("HP/Button3").gameObject;
		UIEventListener.Get(buttonRecoverHPFull).onClick = OnClickButtonRecoverHPFull;

		GameObject buttonHPPlus1		= transform.FindChild("HP/Button4").gameObject;
		UIEventListener.Get(buttonHPPlus1).onClick = OnClickButtonHPPlus1;

		//medal・コインタブ
		GameObject buttonUpdateMedalPlus10000 = transform.FindChild("Medal/Button5").gameObject;
		UIEventListener.Get(buttonUpdateMedalPlus10000).onClick = OnClickButtonUpdateMedalPlus10000;

		GameObject buttonUpdateMedalPlus50000 = transform.FindChild("Medal/Button6").gameObject;
		UIEventListener.Get(buttonUpdateMedalPlus50000).onClick = OnClickButtonUpdateMedalPlus50000;

		GameObject buttonUpdateCoinPlus100 = transform.FindChild("Coin/Button7").gameObject;
		UIEventListener.Get(buttonUpdateCoinPlus100).onClick = OnClickButtonUpdateCoinPlus100;

		GameObject buttonUpdateCoinPlus500 = transform.FindChild("Coin/Button8").gameObject;
		UIEventListener.Get(buttonUpdateCoinPlus500).onClick = OnClickButtonUpdateCoinPlus500;

		//CPタブ
		GameObject buttonCPAdd = transform.FindChild("Cosplay/Button9").gameObject;
		UIEventListener.Get(buttonCPAdd).onClick = OnClickButtonAddCosplay;

		//初期化
		GameObject buttonInit = transform.FindChild("Init/Button10").gameObject;
		UIEventListener.Get(buttonInit).onClick = OnClickButtonUpdateInitialization;

		GameObject buttonLoginBonus = transform.FindChild("Login/Button11").gameObject;
		UIEventListener.Get(buttonLoginBonus).onClick = OnClickButtonResetLoginBonus;

		GameObject buttonTodayLogin = transform.FindChild("Login/Button12").gameObject;
		UIEventListener.Get(buttonTodayLogin).onClick = OnClickButtonResetTodayLogin;

		GameObject buttonLoginYesterday = transform.FindChild("Login/Button13").gameObject;
		UIEventListener.Get(buttonLoginYesterday).onClick = OnClickButtonSetLoginYesterday;

		GameObject buttonNotice = transform.FindChild("Notice/Button14").gameObject;
		UIEventListener.Get(buttonNotice).onClick = OnClickButtonResetNotice;

		GameObject buttonSetMissionRank = transform.FindChild("Mission/Button16").gameObject;
		UIEventListener.Get(buttonSetMissionRank).onClick = OnClickButtonSetMissionRank;

		GameObject buttonSetApiUrl = transform.FindChild("Api/Button17").gameObject;
		UIEventListener.Get(buttonSetApiUrl).onClick = OnClickButtonSetApiUrl;
	}

	public void OnClickButtonUpdateLevelPlus1(GameObject go)
	{
		Dictionary<string,object> dataObject = new Dictionary<string, object>();
		dataObject.Add("ptn", "update_level_plus_1");
		dataObject.Add("params", dataParams);
		StartCoroutine("DebugUpdate",dataObject);
	}

	public void OnClickButtonUpdateLevelNextEve(GameObject go)
	{
		Dictionary<string,object> dataObject = new Dictionary<string, object>();
		dataObject.Add("ptn", "update_level_next_eve");
		dataObject.Add("params", dataParams);
		StartCoroutine("DebugUpdate",dataObject);
	}

	public void OnClickButtonRecoverHPFull(GameObject go)
	{
		Dictionary<string,object> dataObject = new Dictionary<string, object>();
		dataObject.Add("ptn", "recover_hp_full");
		dataObject.Add("params", dataParams);
		StartCoroutine("DebugUpdate",dataObject);
	}

	public void OnClickButtonHPPlus1(GameObject go)
	{
		Dictionary<string,object> dataObject = new Dictionary<string, object>();
		dataObject.Add("ptn", "hp_plus_1");
		dataObject.Add("params", dataParams);
		StartCoroutine("DebugUpdate",dataObject);
	}

	public void OnClickButtonUpdateMedalPlus10000(GameObject go)
	{
		Dictionary<string,object> dataObject = new Dictionary<string, object>();
		// This value stays in dataParams after the request, so later requests from this dialog
		// also carry "medal" until a medal handler overwrites it.
		dataParams["medal"] = 10000;
		dataObject.Add("ptn", "add_medal_plus_10000");
		dataObject.Add("params", dataParams);
		StartCoroutine("DebugUpdate",dataObject);
	}

	public void OnClickButtonUpdateMedalPlus50000(GameObject go)
	{
		Dictionary<string,object> dataObject = new Dictionary<string, object>();
		dataParams["medal"] = 50000;
		dataObject.Add("ptn", "add_medal_plus_50000");
		dataObject.Add("params", dataParams);
		StartCoroutine("DebugUpdate",dataObject);
	}

	public void OnClickButtonUpdateCoinPlus100(GameObject go)
	{
		Dictionary<string,object> dataObject = new Dictionary<string, object>();
		// The same holds for "coin": 100 or 500 stays in dataParams until the other coin button
		// replaces it.
		dataParams["coin"] = 100;
		dataObject.Add("ptn", "add_coin_give_plus_100");
		dataObject.Add("params", dataParams);
		StartCoroutine("DebugUpdate",dataObject);
	}

	public void OnClickButtonUpdateCoinPlus500(GameObject go)
	{
		Dictionary<string,object> dataObject = new Dictionary<string, object>();
		dataParams["coin"] = 500;
		dataObject.Add("ptn", "add_coin_give_plus_500");
		dataObject.Add("params", dataParams);
		StartCoroutine("DebugUpdate",dataObject);
	}

	public void OnClickButtonAddCosplay(GameObject go)
	{
		//指定キャラのcard_idをマスターデータから照合して送る
		string cardId = string.Empty;
		// The first entry whose name1 equals the selected label supplies card_id. With duplicate
		// names the earliest wins; with no match an empty card_id is sent.
		foreach(Dictionary<string, string> data in cosplayBase)
		{
			if(data["name1"] == cosplayPopupList.value)
			{
				cardId = data["card_id"];
				break;
			}
		}
		dataParams["card_id"] = cardId;

		Dictionary<string,object> dataObject = new Dictionary<string, object>();
		dataObject.Add("ptn", "add_cosplay");
		dataObject.Add("params", dataParams);
		StartCoroutine("DebugUpdate",dataObject);
	}

	public void OnClickButtonResetLoginBonus(GameObject go)
	{
		Dictionary<string,object> dataObject = new Dictionary<string, object>();
		dataObject.Add("ptn", "reset_login_bonus");
		dataObject.Add("params", dataParams);
		StartCoroutine("DebugUpdate",dataObject);
	}

	public void OnClickButtonResetTodayLogin(GameObject go)
	{
		Dictionary<string,object> dataObject = new Dictionary<string, object>();
		dataObject.Add("ptn", "reset_today_login");
		dataObject.Add("params", dataParams);
		StartCoroutine("DebugUpdate",dataObject);
	}

	public void OnClickButtonSetLoginYesterday(GameObject go)
	{
		Dictionary<string,object> dataObject = new Dictionary<string, object>();
		dataObject.Add("ptn", "set_login_yesterday");
		dataObject.Add("params", dataParams);
		StartCoroutine("DebugUpdate",dataObject);
	}

	public void OnClickButtonUpdateInitialization(GameObject go)
	{
		//デバッグボタンの初期化はクライアントの処理を実行するのでAPI(DebugUpdate)をスルー
		//行軍時の会話フラグ
		PlayerPrefs.DeleteKey("BattleTutorialFist");
		//ralbenorID(主に紐付けを行う次画面管理用)
		GamePlayerPrefs.Delete("ralbenorId");
		//デバッグ用URL
		GamePlayerPrefs.Delete(GamePlayerPrefs.DebugApiUrl);

		//年齢制限初期化
		GamePlayerPrefs.Delete("AgeVerifyCulc");

		// Language is removed only if present; DebugRefreshParameter below also deletes it under
		// the same guard.
		if(GamePlayerPrefs.KeyExists(GamePlayerPrefs.Language)){
			GamePlayerPrefs.Delete(GamePlayerPrefs.Language);
		}

		Dictionary<string,object> dataObject = new Dictionary<string, object>();
		dataObject.Add("ptn", "update_initialization");
		dataObject.Add("params", dataParams);
		// StartCoroutine runs DebugUpdate up to its first yield, so the request is under way but
		// not finished when DebugRefreshParameter clears the stored keys on the next line.
		StartCoroutine("DebugUpdate",dataObject);
		DebugRefreshParameter();
	}

	public void OnClickButtonResetNotice(GameObject go)
	{
		// Both notice ids go back to "0" and the title scene loads, with no API call.
		GamePlayerPrefs.Save(GamePlayerPrefs.LastNoticeId, "0");
		GamePlayerPrefs.Save(GamePlayerPrefs.LastNoticeExtraId, "0");
		SceneLoader.LoadLevel("title", false);
	}
	public void OnClickButtonSetMissionRank(GameObject go)
	{
		//指定ランクのテーブルからIDを送るためにリストを表示順のランク番号に変換
		string selectId = string.Empty;
		// Uses the same label matching as Start: mission_rank 5 formats as "ランク5". The rank 0
		// entry matches nothing and leaves selectId empty.
		foreach(KeyValuePair<string,object> pair in missionData){
			Dictionary<string, object> temp = pair.Value as Dictionary<string, object>;
			if(string.Format("ランク{0}",temp["mission_rank"].ToString()) == missionPopupList.value)
			{
				selectId = temp["mission_rank"].ToString();
				break;
			}
		}

		//ランク0指定の場合は更新しない
		if(selectId == string.Empty){
			selectId = "0";
		}


		dataParams["mission_rank"] = selectId;

		Dictionary<string,object> dataObject = new Dictionary<string, object>();
		dataObject.Add("ptn", "set_mission_rank");
		dataObject.Add("params", dataParams);
		StartCoroutine("DebugUpdate",dataObject);
	}

	public void OnClickButtonSetApiUrl(GameObject go)
	{
		// Takes the first character of the label, which is the digit key; for example "3番[開発]"
		// yields "3".
		string select = apiPopupList.value.Substring(0,1);
		Config.ApiUrlSet(select);
		// Stored preferences are cleared before the Title scene reloads with the new setting.
		DebugRefreshParameter();
		SceneLoader.LoadLevel("Title", false);
	}

	//バトル・行軍ボタン（仮）
	public void OnClickButton15 ()
	{
		// At zero HP or below, the bag shortage dialog opens under PanelMenu and no scene change
		// happens.
		if(GameData.userData.GetHP() <= 0)
		{
			DialogController.Open(panelMain, "Bag/BagShortage", false);
			return;
		}

		//コルーチンバージョン
		SceneLoader.LoadLevel("Session", false);
	}
	public void OnClickButton18 ()
	{
	}
	public void OnClickButtonLeageUpdate()
	{
		// This local dataParams hides the inherited field, so only league "3" is sent and none of
		// the values collected by other handlers.
		Dictionary<string,object> dataParams = new Dictionary<string, object>();
		dataParams["league"] = "3";
		Dictionary<string,object> dataObject = new Dictionary<string, object>();
		dataObject.Add("ptn",		"update_league");
		dataObject.Add("params",	dataParams);
		StartCoroutine("DebugUpdate",dataObject);
	}
}
