/*
 * Shows the player's current class, the next class and the score needed to move up. Start wires
 * the close and reward buttons and fills the fixed labels through L10n, then calls Draw. Draw
 * reads the player's own row from the ranking list and the league_base master list to decide which
 * panels to show. The reward button opens the RankingReward dialog under PanelMenu and closes this
 * one, and RankingReward's class button opens this dialog the same way.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankingClass : DialogBase {
	protected override void Start() {
		// バックボタン
		GameObject closeBtn = gameObject.transform.FindChild("BG/ButtonClose").gameObject;
		UIEventListener.Get(closeBtn).onClick = Close;

		// ごほうびボタン
		GameObject rewardBtn = gameObject.transform.FindChild("BG/ButtonReward").gameObject;
		UIEventListener.Get(rewardBtn).onClick = onClickReward;
		
		// クラスアップの条件
		UILabel condition = gameObject.transform.FindChild("BG/ScrollView/Condition/Label").GetComponent<UILabel>();
		UILabel scoreTitle = gameObject.transform.FindChild("BG/ScrollView/Condition/ScoreTitle").GetComponent<UILabel>();
		UILabel classBgBeforeTitle = gameObject.transform.FindChild("BG/ScrollView/ClassBGBefore/Title").GetComponent<UILabel>();
		UILabel classBgAfterTitle = gameObject.transform.FindChild("BG/ScrollView/ClassBGAfter/Title").GetComponent<UILabel>();
		condition.text = L10n.Get("クラスアップの条件");
		scoreTitle.text = L10n.Get("スコア");
		classBgBeforeTitle.text = L10n.Get("あなたのクラス");
		classBgAfterTitle.text = L10n.Get("次のクラス");
		
		Draw();
	}

	private void Draw() {
		List<Dictionary<string, object>> rankingSource = GameData.userData.GetRankingList(Api.Key.Ranking);
		var ownRanking = rankingSource.Find(d => d["player_id"].ToString() == GameData.userData.GetString(Api.Key.PlayerID));

		List<Dictionary<string, string>> leagueSource = GameData.masterData.GetList("league_base");
		LeagueBase leagueBase = null;
		LeagueBase nextLeague = null;
		bool isAfter = false;
		// The next class is the league_base row directly after the player's own row in master-list
		// order, and only when that row reports IsEnable. For example, with rows 1, 2 and 3 and
		// the player in 2, row 3 becomes nextLeague if it is enabled, and the loop stops either
		// way. A disabled follower, or no follower at all, leaves nextLeague null.
		foreach (LeagueBase data in leagueSource) {
			// プレイヤーのリーグ
			if(data.id.ToString() == ownRanking["league"].ToString()) {
				leagueBase = data;
				isAfter = true;
				continue;
			}
			// nextリーグ
			if(isAfter) {
				if(data.IsEnable()) {
					nextLeague = data;
				}
				break;
			}
		}

		GameObject classBgBefore = gameObject.transform.FindChild("BG/ScrollView/ClassBGBefore").gameObject;
		GameObject classBgAfter  = gameObject.transform.FindChild("BG/ScrollView/ClassBGAfter").gameObject;
		GameObject classComingSoon = gameObject.transform.FindChild("BG/ScrollView/ClassComingSoon").gameObject;
		GameObject scoreTitle = gameObject.transform.FindChild("BG/ScrollView/Condition/ScoreTitle").gameObject;
		UILabel scoreCondition = gameObject.transform.FindChild("BG/ScrollView/Condition/Score").GetComponent<UILabel>();

		// プレイヤーのクラス
		classBgBefore.transform.FindChild("Class").GetComponent<UISprite>().spriteName = leagueBase.IcoName;
		classBgBefore.transform.FindChild("Name").GetComponent<UILabel>().text = leagueBase.name;
		classBgBefore.SetActive(true);

		if (nextLeague != null) {
			// プレイヤーのネクストクラス
			classBgAfter.transform.FindChild("Class").GetComponent<UISprite>().spriteName = nextLeague.IcoName;
			classBgAfter.transform.FindChild("Name").GetComponent<UILabel>().text = nextLeague.name;
			classBgAfter.SetActive(true);

			// The threshold is the next league's hi_point with thousands separators, so 12000
			// reads as 12,000 before the suffix.
			scoreCondition.text = L10n.Format("{0:#,0}てん以上", nextLeague.hi_point);
		}
		// 最大クラスの場合の表示切り替え
		else {
			// At the top class the after-panel is left as the prefab has it. The coming-soon panel
			// and the top-class message are shown and the score heading is hidden.
			classComingSoon.SetActive(true);
			scoreTitle.SetActive(false);
			scoreCondition.text = L10n.Get("現在のさいこうクラスだゾ！");
		}
	}

	// ご褒美ボタンが押された時
	public void onClickReward(GameObject go) {
		AudioUtil.PlaySingleVoice("say_gohoubi");
		GameObject parent = GameObject.Find("PanelMenu").gameObject;
		DialogController.Open(parent, "Ranking/RankingReward", false);
		// Calls base.Close rather than the override below, so only the reward voice plays and no
		// close voice follows it.
		base.Close(go);
	}

	// 戻るボタンが押された時
	public override void Close(GameObject go) {
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		base.Close(go);
	}
}
