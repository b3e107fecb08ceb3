/*
 * Previews the mission after the current one. Start looks up mission current+1 and closes at once
 * if there is none. Otherwise it fills the sheet, rank, type, rival, reward and deadline, then
 * plays the rival voice. OnClickOK closes the dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class NextMission : DialogBase {

	public Dictionary<string, object> nextMission;
	public List<UIAtlas> mSheet = new List<UIAtlas>();
	public List<UIAtlas> mChar = new List<UIAtlas>();

	protected override void Start() {

		// ミッション情報取得
		int currentMission = GameData.userData.GetCurrentMission();

		// APIのnext_mission[次のミッション]情報取得
		nextMission = GameData.userData.GetMission(currentMission + 1);
		// Returning right after Close keeps the code below from reading fields of a null mission.
		if (nextMission == null) {
			// Sleep時などAPIで送信されない場合に備えて処理追加
			Close(this.gameObject);
			return;
		}

		// ミッション説明文を表示
		UILabel detail = transform.Find("sheet/missionDetail").GetComponent<UILabel>();
		detail.text = nextMission["mission_message"].ToString();

		// 背景表示
		transform.Find("sheet").GetComponent<UISprite>().atlas = mSheet[((int.Parse(nextMission["mission_rank"].ToString()) - 1) / 5)];
		transform.Find("sheet").GetComponent<UISprite>().spriteName = string.Format("mission_sheet_{0}", nextMission["mission_rank"].ToString());

		// 何人目のライバルか表示
		transform.Find("sheet/missionRival").GetComponent<UILabel>().text = L10n.Format("{0}人目 {1}", nextMission["mission_rank"].ToString(), nextMission["character_name"].ToString());

		// ミッションタイプ
		transform.Find("sheet/missionType").GetComponent<UISprite>().spriteName = string.Format("mission_{0}_jp", nextMission["mission_type_id"].ToString());

		// 二週目以降はライバルのカラーが変わるっぽい。っぽい。
		transform.Find("sheet/rivalImg").GetComponent<UISprite>().atlas = mChar[((int.Parse(nextMission["mission_character_id"].ToString()) / 100) - 1) / 10];
		// Always uses the _01 (not cleared) rival art.
		transform.Find("sheet/rivalImg").GetComponent<UISprite>().spriteName = string.Format("mission_chr{0}_01", nextMission["mission_character_id"]);

		// 報酬画像と個数
		GameObject rewardImg = transform.Find("sheet/rewardImg").gameObject;
		GameObject rewardNum = transform.Find("sheet/rewardNum").gameObject;
		RewardView rewardView = new RewardView(
			ObjectExtensions.ToInt(nextMission["item_id"]), 
			ObjectExtensions.ToInt(nextMission["kind"]), 
			ObjectExtensions.ToInt(nextMission["item_num"]));
		rewardView.SetImage(rewardImg, RewardView.ImageType.Icon);
		rewardView.SetMissionRewardNum(rewardNum.GetComponent<UILabel>());

		// ミッションの終了時間をセット
		DateTime missionEnd = DateTime.Parse(GameData.userData.additionalStore[Api.Key.MissionEndDate].ToString());
		// The localized sentence itself is used as the DateTime format string, so its M/d H:mm
		// part is filled with the end date.
		transform.Find("note").GetComponent<UILabel>().text = missionEnd.ToString(L10n.Get("M/d H:mmまで挑戦できるゾ！"));

		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.EntryRival);
	}
	public void OnClickOK() {
		Close(this.gameObject);
	}
}
