/*
 * Reward table for the player's current league. Draw finds the player's row in the ranking list
 * and looks up its league in league_base. It then builds one RewardsList prefab for each rank that
 * has rows in league_reward. The close button plays a close voice. The class button opens the
 * RankingClass dialog under PanelMenu and closes this one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RankingReward : DialogBase {
	public GameObject prefabRankingReward;

	protected override void Start() {
		// バックボタン
		GameObject closeBtn = this.gameObject.transform.FindChild("BG/ButtonClose").gameObject;
		UIEventListener.Get(closeBtn).onClick = Close;
		
		// クラスボタン
		GameObject classBtn = this.gameObject.transform.FindChild("BG/ButtonClass").gameObject;
		UIEventListener.Get(classBtn).onClick = onClickClass;
		
		Draw();
	}
	
	private void Draw() {
		// 自身のランキング情報を取得
		List<Dictionary<string, object>> rankingSource = GameData.userData.GetRankingList(Api.Key.Ranking);
		Dictionary<string, object> ownerRanking = rankingSource.Find(d=>d["player_id"].ToString() == GameData.userData.GetString(Api.Key.PlayerID));
		
		// 自分の参戦中のリーグ情報を取得
		List<Dictionary<string, string>> masterLeagueBase =  GameData.masterData.GetList("league_base");
		LeagueBase league = (LeagueBase)masterLeagueBase.Find(d=>d["id"].ToString() == ownerRanking["league"].ToString());

		// 表示の leagueIcon
		GameObject leagueSprite = this.gameObject.transform.FindChild("BG/Class").gameObject;
		leagueSprite.GetComponent<UISprite>().spriteName = league.IcoName;
		leagueSprite.SetActive(true);

		//ランキングクラス　変更
		this.transform.FindChild("BG/Class").GetComponent<UISprite>().spriteName = league.IcoName;
		this.transform.FindChild("BG/Name").GetComponent<UILabel>().text = league.name;
			
		// 構築
		List<Dictionary<string, string>> leageReward = GameData.masterData.GetList("league_reward");
		//表示のScrollView
		GameObject rewardGrid = this.gameObject.transform.FindChild("BG/ScrollView/Grid").gameObject;
		
		// 雛形
		Vector3 localPosition = new Vector3(0f, 0f, 0f);
		Vector3 lossless = new Vector3(1f, 1f, 1f);
		Quaternion rotationLs = Quaternion.identity;
		
		// Groups the league's reward rows by rank, so a rank with two reward rows gets one entry
		// holding both. Rows whose id is not the player's league are skipped.
		Dictionary<int, List<LeagueReward>> sourceLeagueReward = new Dictionary<int, List<LeagueReward>>();
		foreach (LeagueReward item in leageReward) {
			if(item.id != league.id) {
				continue;
			}
			if(!sourceLeagueReward.ContainsKey(item.rank)){
				sourceLeagueReward[item.rank] = new List<LeagueReward>();
			}
			sourceLeagueReward[item.rank].Add(item);
		}
		// SortedDictionary orders the ranks ascending, so rows are created from the lowest rank
		// number up, whatever the master order.
		SortedDictionary<int, List<LeagueReward>> def = new SortedDictionary<int, List<LeagueReward>>(sourceLeagueReward);
		foreach(KeyValuePair<int, List<LeagueReward>> item in def) {
			GameObject seldInstance = UnityEngine.Object.Instantiate(prefabRankingReward) as GameObject;
			seldInstance.transform.parent = rewardGrid.transform;
			seldInstance.transform.localPosition = localPosition;
			seldInstance.transform.localRotation = rotationLs;
			seldInstance.transform.localScale = lossless;
			// The name comes from the rank, so rank 4 gives 1004_Reward.
			seldInstance.name = string.Format("{0}_Reward", (1000 + item.Key));

			RewardsList rewards = seldInstance.transform.GetComponent<RewardsList>();
			// RewardsList reads rankingNumber and leagueRewards inside Draw, so both must be set
			// before Draw is called.
			rewards.rankingNumber = item.Key;
			rewards.leagueRewards = item.Value;
			rewards.Draw();
		}
		// grid が配置しきれていない場合があるので。
		rewardGrid.GetComponent<UIGrid>().repositionNow = true;
	}

	// クラスボタンが押された時
	public void onClickClass(GameObject go) {
		AudioUtil.PlaySingleVoice("say_class");
		GameObject parent = GameObject.Find("PanelMenu").gameObject;
		DialogController.Open(parent, "Ranking/RankingClass", false);
		// this.Close goes through the override below, so a close voice plays after the class
		// voice.
		this.Close(go);
	}
	
	// 戻るボタンが押された時
	public override void Close(GameObject go) {
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		base.Close(go);
	}
}
