/*
 * Full result list for a ranking period. Draw is called from outside and adds one RankingList row
 * under the scroll grid for every record. While building the rows it takes the player's league
 * from their own record, then looks that league up in league_base to show its icon and name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RankingResultList : DialogBase
{
	public Dictionary<string, object> renkingResult;
	public GameObject prefabRanking;

	protected override void Awake()
	{
		UILabel label = transform.FindChild ("BG/Interval").GetComponent<UILabel>();
		label.text = L10n.Get("期間");
	}

	public void Draw ()
	{
		renkingResult = GameData.userData.additionalStore[Api.Key.RankingResult] as Dictionary<string, object>;

		// レイアウト
		List<Dictionary<string, string>> masterCosplayBase =  GameData.masterData.GetList("cosplay_base");
		List<Dictionary<string, object>> friendSource = GameData.userData.GetRankingList(Api.Key.RankingResult);
		
		UIGrid friendGrid =transform.FindChild("BG/ScrollView/Grid").GetComponent<UIGrid>();

		Vector3 localPosition = new Vector3(0f, 0f, 0f);
		Vector3 ls = new Vector3(1f, 1f, 1f);
		Quaternion rotationLs = Quaternion.identity;
		int friendIndex = 0;

		// League id used when the player's own record is not in the list.
		string leagueId = "1";

		GameObject seldInstance;
		RankingList seldRanking;
		foreach(Dictionary<string, object> record in friendSource) {
			++friendIndex;
			FriendDetail friendRecord = (FriendDetail)Util.ConvertDictionaryObjectToString(record);
			seldInstance = UnityEngine.Object.Instantiate(prefabRanking) as GameObject;
			// Every row is placed at zero; the grid lays the rows out once repositionNow is set
			// after the loop.
			seldInstance.transform.parent = friendGrid.transform;
			seldInstance.transform.localPosition = localPosition;
			seldInstance.transform.localRotation = rotationLs;
			seldInstance.transform.localScale = ls;
			// The first record becomes 1001_Friend, the second 1002_Friend, and so on.
			seldInstance.name = string.Format("{0}_Friend", (1000 + friendIndex));
			string playerId = record["player_id"].ToString();
			seldRanking = seldInstance.transform.GetComponent<RankingList>();
			
			CosplayBase equippedCosplayBase = (CosplayBase)masterCosplayBase.Find(s=>s["card_id"] == friendRecord.equip_card_id.ToString());
			seldRanking.Initialize(friendRecord, equippedCosplayBase, false);

			seldRanking.Draw();

			// 自分のデータ
			if(playerId == GameData.userData.GetString(Api.Key.PlayerID)) {
				// If the player's id occurs more than once, the last match wins.
				leagueId = record["league"].ToString();
			}
		}	
		friendGrid.repositionNow = true;

		//表示のLeagueIcon
		GameObject leagueSprite =transform.FindChild("BG/Class").gameObject;
		GameObject leagueText =transform.FindChild("BG/Name").gameObject;

		List<Dictionary<string, string>> masterLeagueBase =  GameData.masterData.GetList("league_base");
		LeagueBase league =  (LeagueBase)masterLeagueBase.Find(d=>d["id"].ToString() == leagueId);

		// With no matching league, the icon and name keep their prefab contents but are still
		// shown.
		if(league != null) {
			// leagueIcon画像を設定
			leagueSprite.GetComponent<UISprite>().spriteName = league.IcoName;
			leagueText.GetComponent<UILabel>().text = league.name;
		}
		leagueSprite.SetActive(true);
		leagueText.SetActive(true);
		DisplayBase();
	}

	private void DisplayBase() {
		GameObject nextBtn = transform.FindChild("ButtonClose").gameObject;
		UIEventListener.Get(nextBtn).onClick = OnClickButtonOK;
	}

	public void OnClickButtonOK(GameObject go) {
		Close(go);
	}
}
