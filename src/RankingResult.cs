/*
 * Result dialog for a ranking period: it shows up to three prizes and one ranking row for the
 * player, then offers OK and share buttons. Awake only sets the prize caption. Draw must be called
 * from outside once additionalStore holds the RankingResult dictionary, and it ends by wiring the
 * buttons in DisplayBase. The share handlers send leagueName and rankStr, which Draw fills only
 * when it finds the player's own record.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RankingResult : DialogBase
{
	public Dictionary<string, object> renkingResult;
	public GameObject prefabRanking;
	private string leagueName;
	private string rankStr;

	protected override void Awake()
	{
		UILabel label = transform.FindChild ("Reward/Text").GetComponent<UILabel>();
		label.text = L10n.Get("ごほうびをゲットしたゾ！");
	}

	public void Draw ()
	{
		// Only the prize list is read from this dictionary; the ranking rows come from
		// GetRankingList below.
		renkingResult = GameData.userData.additionalStore[Api.Key.RankingResult] as Dictionary<string, object>;
		bool existReward = false;

		// 報酬があるか
		if (renkingResult.ContainsKey("prize")) {
			List<Dictionary<string, object>> prizeItem =Util.ConvertListObjectToDictionary(renkingResult["prize"] as List<object>);
			if(prizeItem.Count > 0) {
				// The prefab has three prize slots, Reward1 to Reward3, so prizes beyond the third
				// are not shown.
				int count = prizeItem.Count > 3 ? 3 : prizeItem.Count;
				GameObject reward =transform.FindChild("Reward").gameObject;
				UIGrid view =transform.FindChild("Reward/Grid").GetComponent<UIGrid>();
				Vector3 pos = view.gameObject.transform.localPosition;
				// Shifts the grid left by 100 for each prize beyond the first: one prize gives x 0
				// and three give x -200.
				pos.x = (count - 1) * -100;
				view.gameObject.transform.localPosition = pos;

				int index = 1;
				foreach(Dictionary<string, object> data in prizeItem) {
					GameObject viewItem = view.transform.FindChild(string.Format("Reward{0}",index)).gameObject;
					RewardView rewardView = new RewardView(data["item_id"].ToInt(), data["kind"].ToInt(), data["item_num"].ToInt());
					rewardView.SetImageToItemSize(viewItem, RewardView.ImageType.Enable, "l");
					
					// テキスト
					viewItem.transform.FindChild("list/LabelAmount").GetComponent<UILabel>().text = string.Format("{0:#,0}", data["item_num"].ToInt());
					viewItem.SetActive(true);
					// index starts at 1 to match the slot names and stops the loop after the third
					// slot.
					if(++index > 3) {
						break;
					}
				}
				// View 更新
				view.repositionNow = true;

				reward.SetActive(true);
				existReward = true;
			}
		}
		// レイアウト
		List<Dictionary<string, string>> masterCosplayBase =  GameData.masterData.GetList("cosplay_base");
		List<Dictionary<string, object>> friendSource = GameData.userData.GetRankingList(Api.Key.RankingResult);

		// When prizes are shown, the player's row sits 125 units higher inside BG/Inner; otherwise
		// it sits at the origin.
		Vector3 localPosition = existReward ? new Vector3(0f, 125f, 0f) : new Vector3(0f, 0f, 0f);
		Vector3 ls = new Vector3(1f, 1f, 1f);
		Quaternion rotationLs = Quaternion.identity;
		int friendIndex = 0;

		List<Dictionary<string, string>> masterLeagueBase = GameData.masterData.GetList("league_base");

		GameObject seldInstance;
		RankingList seldRanking;
		foreach(Dictionary<string, object> record in friendSource) {
			// friendIndex counts every record, not only the player's, so it is the 1-based
			// position in the list.
			++friendIndex;

			// 自分のデータ
			if(record["player_id"].ToString() != GameData.userData.GetString(Api.Key.PlayerID)){
				continue;
			}

			FriendDetail friendRecord = (FriendDetail)Util.ConvertDictionaryObjectToString(record);
			seldInstance = UnityEngine.Object.Instantiate(prefabRanking) as GameObject;
			seldInstance.transform.parent = transform.FindChild("BG/Inner").transform;
			seldInstance.transform.localPosition = localPosition;
			seldInstance.transform.localRotation = rotationLs;
			seldInstance.transform.localScale = ls;
			// The name comes from the list position, so the third record becomes 1003_Friend.
			seldInstance.name = string.Format("{0}_Friend", (1000 + friendIndex));
			seldRanking = seldInstance.transform.GetComponent<RankingList>();
			
			int rank = int.Parse(record["rank"].ToString());
			// A rank of 0 falls back to the list position, so a player third in the list with rank
			// 0 is shown as 3.
			if(rank == 0) {
				rank = friendIndex;
			}
			CosplayBase equippedCosplayBase = (CosplayBase)masterCosplayBase.Find(s=>s["card_id"] == friendRecord.equip_card_id.ToString());
			seldRanking.Initialize(friendRecord, equippedCosplayBase, false);

			seldRanking.Draw();
			LeagueBase league =  (LeagueBase)masterLeagueBase.Find(d=>d["id"].ToString() == record["league"].ToString());
			leagueName = league.name;
			rankStr = rank.ToString();
			// Only the player's own record gets a row, so at most one instance is created.
			break;
		}

		// OK ボタン追加
		DisplayBase();
	}


	private void DisplayBase() {
		GameObject nextBtn = transform.FindChild("next_l").gameObject;
		GameObject shareFacebook = transform.FindChild("Share/share_fb").gameObject;
		GameObject shareLine = transform.FindChild("Share/share_li").gameObject;
		GameObject shareTwitter = transform.FindChild("Share/share_tw").gameObject;
		UIEventListener.Get(nextBtn).onClick = OnClickButtonOK;
		UIEventListener.Get(shareLine).onClick = OnClickButton2;
		UIEventListener.Get(shareTwitter).onClick = OnClickButton3;
		UIEventListener.Get(shareFacebook).onClick = OnClickButton4;
	}

	public void OnClickButtonOK(GameObject go) {
		Close(go);
	}
	//Line
	public void OnClickButton2(GameObject go) {
		SnsPlugin.LineStart(SNSMessage.GetRankingResultSNSMessage(SNSMessage.SNSType.Line, rankStr, leagueName));
	}
	
	//Twitter
	public void OnClickButton3(GameObject go) {
		SnsPlugin.TwitterStart(SNSMessage.GetRankingResultSNSMessage(SNSMessage.SNSType.Twitter, rankStr, leagueName));
	}
	//FaceBook
	public void OnClickButton4(GameObject go) {
		SnsPlugin.FacebookStart(SNSMessage.GetRankingResultSNSMessage(SNSMessage.SNSType.Facebook, rankStr, leagueName));
	}
}
