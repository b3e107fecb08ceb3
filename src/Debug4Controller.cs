/*
 * Debug page four of the debug dialog. Start fills the mission rank drop-down from the user's
 * mission list and wires each button under this object to a handler. Most handlers write an input
 * value or a choice into the inherited dataParams dictionary. They wrap it with a "ptn" pattern
 * name in a new dataObject and start the base class's DebugUpdate coroutine, which sends it to the
 * debug API. dataParams is one dictionary kept for the dialog's lifetime, so keys set by earlier
 * clicks, such as "point" or "distance", are still present in later requests.
 */
using UnityEngine;
using System.Collections.Generic;

public class Debug4Controller : DebugBase
{
	/// <summary>
	/// DailyMissionUpdate must run here before any click, because OnClickDailyMissionUpdate matches
	/// the popup's selected label against labels built the same way. Each button is found by a
	/// child path ending in "/Update". A missing path makes FindChild return null, so reading
	/// .gameObject throws and the remaining buttons are not wired.
	/// </summary>
	protected override void Start()
	{
		//==============
		// ミッションランク
		//==============
		DailyMissionUpdate();

		//セットボタン
		GameObject buttonDailyMissionUpdate = transform.FindChild("DailyMission/Update").gameObject;
		UIEventListener.Get(buttonDailyMissionUpdate).onClick = OnClickDailyMissionUpdate;

		//==============
		//  GALAXY_POINT
		//==============
		//自分のポイント
		GameObject buttonSendPt = transform.FindChild("GalaxyPointSelf/Update").gameObject;
		UIEventListener.Get(buttonSendPt).onClick = OnClickUfoPtSelfUpdate;
		//全ユーザーのポイント更新
		GameObject buttonSendUfoPtAll = transform.FindChild("GalaxyPointAll/Update").gameObject;
		UIEventListener.Get(buttonSendUfoPtAll).onClick = OnClickUfoPtAllUpdate;

		//==============
		//  マラソン
		//==============
		//シーン移動
		GameObject buttonSceneMarathon = transform.FindChild("MarathonGo/Update").gameObject;
		UIEventListener.Get(buttonSceneMarathon).onClick = OnclickSceneChangerToMarathon;
		//デイリーチャレンジを消す
		GameObject buttonMarathonDeleteDC = transform.FindChild("MarathonDeleteDC/Update").gameObject;
		UIEventListener.Get(buttonMarathonDeleteDC).onClick = OnclickMarathonDeleteDailyChallenge;
		//全て削除
		GameObject buttonMarathonDeleteAll = transform.FindChild("MarathonDeleteAll/Update").gameObject;
		UIEventListener.Get(buttonMarathonDeleteAll).onClick = OnclickMarathonDeleteAll;
		//距離を更新
		GameObject buttonMarathonUpdateDistance = transform.FindChild("MarathonUpdateDistance/Update").gameObject;
		UIEventListener.Get(buttonMarathonUpdateDistance).onClick = OnClickMarathonUpdateDistance;
		//順位を更新
		GameObject buttonMarathonUpdateRanking = transform.FindChild("MarathonUpdateRanking/Update").gameObject;
		UIEventListener.Get(buttonMarathonUpdateRanking).onClick = OnClickMarathonUpdateRanking;
	}

	//==============
	//  ミッションランク
	//==============

	private void DailyMissionUpdate()
	{
		//ボタンクリック時　API投げるのが追加のみなのでここでデータ取得して問題ない
		Dictionary<string,object> data = GameData.userData.GetMissionList();
		
		UIPopupList popupListDailyMissionRank = transform.Find("DailyMission/Popup List").GetComponent<UIPopupList>();
		// The item list is replaced rather than appended to, so calling this again rebuilds it
		// from scratch.
		popupListDailyMissionRank.items = new List<string>();

		// Entry zero stands for rank 0 and matches no mission's label, which is how the click
		// handler recognises it.
		popupListDailyMissionRank.items.Add("ランク0(初期化)");

		// One label per mission entry, in the dictionary's enumeration order. Each value must be a
		// dictionary holding mission_rank: otherwise temp is null or the key lookup throws.
		foreach(KeyValuePair<string,object> pair in data){
			Dictionary<string,object> temp = pair.Value as Dictionary<string,object>;
			popupListDailyMissionRank.items.Add(string.Format("ランク{0}",temp["mission_rank"].ToString()));
		}
		// The rank 0 entry is selected by default.
		popupListDailyMissionRank.value = popupListDailyMissionRank.items[0];
	}
	
	/// <summary>
	/// Maps the selected label back to a rank by formatting each mission's rank exactly as
	/// DailyMissionUpdate does and comparing strings. For example, mission_rank 3 gives "ランク3"; if
	/// that label is selected, selectData becomes "3". When ranks repeat, the first matching entry
	/// wins.
	/// </summary>
	public void OnClickDailyMissionUpdate(GameObject go)
	{
		//指定ランクのIDを送るため、リストを表示順のランク番号に変換
		Dictionary<string,object> data = GameData.userData.GetMissionList();
		UIPopupList popupListDailyMissionRank = transform.Find("DailyMission/Popup List").GetComponent<UIPopupList>();
		string selectData = string.Empty;

		foreach(KeyValuePair<string,object> pair in data){
			Dictionary<string,object> temp = pair.Value as Dictionary<string,object>;
			if(string.Format("ランク{0}",temp["mission_rank"].ToString()) == popupListDailyMissionRank.value)
			{
				selectData = temp["mission_rank"].ToString();
				break;
			}
		}

		//ランク0指定の場合はセットしない
		if(selectData == string.Empty){
			// Only the rank 0 entry matches nothing, so an empty result is sent as "0".
			selectData = "0";
		}

		dataParams["mission_rank"] = selectData;
		Dictionary<string,object> dataObject = new Dictionary<string,object>();
		dataObject.Add("ptn",		"set_daily_mission_rank");
		dataObject.Add("params",	dataParams);
		// DebugUpdate is started by name with one argument. If an earlier DebugUpdate on this
		// dialog is still marked as running, it returns without sending.
		StartCoroutine("DebugUpdate",dataObject);
		return;
	}
	//==============
	//  GALAXY_POINT
	//==============

	private void OnClickUfoPtSelfUpdate(GameObject go)
	{
		// The raw input text is sent as a string; no number check is made here.
		dataParams["point"] = transform.FindChild("GalaxyPointSelf/Input").GetComponent<UIInput>().value;
		Dictionary<string,object> dataObject = new Dictionary<string,object>();
		dataObject.Add("ptn",		"update_galaxy_point_self");
		dataObject.Add("params",	dataParams);
		StartCoroutine("DebugUpdate",dataObject);
	}
	private void OnClickUfoPtAllUpdate(GameObject go)
	{
		// Uses the same "point" key as the self update, so it overwrites whatever value that
		// handler left in dataParams.
		dataParams["point"] = transform.FindChild("GalaxyPointAll/Input").GetComponent<UIInput>().value;
		Dictionary<string,object> dataObject = new Dictionary<string,object>();
		dataObject.Add("ptn",		"update_galaxy_point_all");
		dataObject.Add("params",	dataParams);
		StartCoroutine("DebugUpdate",dataObject);
	}

	//==============
	//  マラソン
	//==============

	private void OnclickSceneChangerToMarathon(GameObject go)
	{
		// Changes scene directly, with no API call.
		SceneLoader.LoadLevel("Marathon", true);
	}


	//デイリーチャレンジ削除ボタン
	private void OnclickMarathonDeleteDailyChallenge(GameObject go)
	{
		Dictionary<string,object> dataObject = new Dictionary<string,object>();
		dataObject.Add("ptn", "marathon_delete_daiy_challenge");
		// This handler adds no keys of its own, but dataParams still carries any values set by
		// earlier clicks on this dialog.
		dataObject.Add("params", dataParams);
		StartCoroutine("DebugUpdate",dataObject);
	}

	//全て削除ボタン
	private void OnclickMarathonDeleteAll(GameObject go)
	{
		Dictionary<string,object> dataObject = new Dictionary<string,object>();
		dataObject.Add("ptn", "marathon_delete_all");
		dataObject.Add("params", dataParams);
		StartCoroutine("DebugUpdate",dataObject);
	}

	//距離を更新
	private void OnClickMarathonUpdateDistance(GameObject go)
	{
		// The distance text is sent unchecked and stays in dataParams for later requests.
		dataParams["distance"] = transform.FindChild("MarathonUpdateDistance/Input").GetComponent<UIInput>().value;

		Dictionary<string,object> dataObject = new Dictionary<string,object>();
		dataObject.Add("ptn", "marathon_update_distance");
		dataObject.Add("params", dataParams);
		StartCoroutine("DebugUpdate",dataObject);
	}

	//順位を更新
	private void OnClickMarathonUpdateRanking(GameObject go)
	{
		// The "no" value is taken from the input as typed and sent unchecked.
		dataParams["no"] = transform.FindChild("MarathonUpdateRanking/Input").GetComponent<UIInput>().value;

		Dictionary<string,object> dataObject = new Dictionary<string,object>();
		dataObject.Add("ptn", "marathon_update_ranking");
		dataObject.Add("params", dataParams);
		StartCoroutine("DebugUpdate",dataObject);
	}


}
