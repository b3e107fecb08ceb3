/*
 * Draws one mission row from the mission dictionary; Mission sets mission, isClear and isHidden
 * before calling Draw, so those must be set first.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionList : MonoBehaviour {

	public Dictionary<string, object> mission;
	public bool isClear;
	public bool isHidden;
	public List<UIAtlas> mSheet = new List<UIAtlas>();
	public List<UIAtlas> mChar = new List<UIAtlas>();

	public void Draw() {
		// 背景表示
		transform.Find("sheet").GetComponent<UISprite>().atlas = mSheet[((int.Parse(mission["mission_rank"].ToString()) - 1) / 5)];
		transform.Find("sheet").GetComponent<UISprite>().spriteName = string.Format("mission_sheet_{0}", mission["mission_rank"].ToString());

		// 文章とか
		transform.Find("missionRival").GetComponent<UILabel>().text = L10n.Format("{0}人目 {1}", mission["mission_rank"].ToString(), mission["character_name"].ToString());
		GameObject rewardImg = transform.Find("rewardImg").gameObject;
		GameObject rewardNum = transform.Find("rewardNum").gameObject;
		RewardView rewardView = new RewardView(
			ObjectExtensions.ToInt(mission["item_id"]), 
			ObjectExtensions.ToInt(mission["kind"]), 
			ObjectExtensions.ToInt(mission["item_num"]));
		rewardView.SetImage(rewardImg, RewardView.ImageType.Icon);
		rewardView.SetMissionRewardNum(rewardNum.GetComponent<UILabel>());
		// Hidden rows show the mission_999_jp type placeholder and leave missionDetail unchanged.
		if (isHidden) {
			transform.Find ("missionType").GetComponent<UISprite> ().spriteName = "mission_999_jp";
		} else {
			transform.Find ("missionType").GetComponent<UISprite> ().spriteName = string.Format("mission_{0}_jp", mission["mission_type_id"].ToString());
			transform.Find ("missionDetail").GetComponent<UILabel> ().text = mission["mission_message"].ToString();
		}

		// 二週目以降はライバルのカラーが変わるっぽい
		transform.Find("rivalImg").GetComponent<UISprite>().atlas = mChar[((int.Parse(mission["mission_character_id"].ToString()) / 100) - 1) / 10];
		// Cleared rows use the _02 art and keep the clear mark; other rows use _01 and hide it.
		if (isClear == true) {

			transform.Find("rivalImg").GetComponent<UISprite>().spriteName = 
				string.Format("mission_chr{0}_02", mission["mission_character_id"]);
		}else{
			transform.Find("rivalImg").GetComponent<UISprite>().spriteName = 
				string.Format("mission_chr{0}_01", mission["mission_character_id"]);
			transform.Find("clear").gameObject.SetActive(false);
		}
	}
}
