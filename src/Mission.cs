/*
 * Shows the mission list. Start reads the current mission rank and the mission list, and an empty
 * list shows only the BGSleep panel. Otherwise one prefab per mission goes into the grid, with its
 * clear and hidden state, and the view scrolls near the current mission. Finally it fills the
 * period and rival-count notes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Mission : DialogBase {

	public Dictionary<string, object> missionData;
	public GameObject missionPrefab;

	protected override void Start() {

		// ミッション情報取得
		int currentMission = GameData.userData.GetCurrentMission();

		// ミッション情報表示
		missionData = GameData.userData.GetMissionList(); 
		// A null or empty list hides BG and leaves BGSleep visible.
		if(missionData == null || missionData.Count == 0) {
			transform.Find("BG").gameObject.SetActive(false);
		}else{
			transform.Find("BGSleep").gameObject.SetActive(false);
			UIGrid grid = transform.Find("BG/ScrollView/Grid").GetComponent<UIGrid>();
			Vector3 pos = new Vector3(0f, 0f, 0f);
			Vector3 scale = new Vector3(1f, 1f, 1f);
			Quaternion rot = Quaternion.identity;

			foreach(KeyValuePair<string, object> mission in missionData){
				GameObject obj = Instantiate(missionPrefab) as GameObject;
				obj.transform.parent      = grid.transform;
				obj.transform.localPosition = pos;
				obj.transform.localRotation = rot;
				obj.transform.localScale     = scale;

				MissionList missionList = obj.GetComponent<MissionList>();
				missionList.mission = mission.Value as Dictionary<string, object>;
				// With current mission 4, ranks 1–4 are cleared, rank 5 is shown, and rank 6 and
				// above are hidden.
				missionList.isClear = int.Parse(missionList.mission["mission_rank"].ToString()) <= currentMission;
				missionList.isHidden = int.Parse(missionList.mission["mission_rank"].ToString()) > currentMission + 1;

				missionList.Draw();
			}

			// 現在のミッションあたりまで自動スクロール
			UIScrollView scrollView = transform.Find("BG/ScrollView").GetComponent<UIScrollView>();
			// Each row is 137 units tall. With 10 missions and current 5, the view moves by -137*4
			// = -548. At current 9 or above it stops at -137*7 = -959, and at current 0 or 1 it
			// does not move.
			float value = 0;
			if (currentMission >= missionData.Count - 1) {
				value = -137 * (missionData.Count - 3);
			} else if (currentMission > 1) {
				value = -137 * (currentMission - 1);
			}
			scrollView.MoveRelative(new Vector3(0, value, 0));

			// 各種値をセット
			DateTime missionStart = DateTime.Parse(GameData.userData.additionalStore[Api.Key.MissionStartDate].ToString());
			DateTime missionEnd = DateTime.Parse(GameData.userData.additionalStore[Api.Key.MissionEndDate].ToString());
			transform.Find("BG/note1").GetComponent<UILabel>().text = 
				L10n.Format("期間：{0}～{1}", missionStart.ToString(L10n.Get("M/d H:mm")), missionEnd.ToString(L10n.Get("M/d H:mm")));
			// The number of missions is shown as the number of rivals.
			transform.Find("BG/note2").GetComponent<UILabel>().text = 
				L10n.Format("{0}人のライバルと勝負しよう！", missionData.Count);
		}

		AudioUtil.PlaySingleVoice(AudioUtil.Words.SayMission);
	}

	public void OnClickClose() {
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		Close(this.gameObject);
	}
}
