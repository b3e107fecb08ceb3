/*
 * Draws one rank entry of the league reward table. For ranks 1 to 3 it sets a rank-specific
 * background and box sprites, and it shows up to three reward items in ItemThumbnail1 to
 * ItemThumbnail3. RankingReward sets rankingNumber and leagueRewards before calling Draw.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardsList : MonoBehaviour
{
	public int rankingNumber = 1;
	public List<LeagueReward> leagueRewards = new List<LeagueReward>();


	public void Draw()
	{
		string rankStr = rankingNumber.ToString();
		// Uses rank_N for ranks 1 to 3 and ranking_ digit sprites above that, so 12 shows
		// ranking_1 and ranking_2. A three-digit rank shows only its first two digits.
		if(rankingNumber <= 3) {
			GameObject viewBot = this.transform.FindChild("Background/RankOne").gameObject;
			viewBot.GetComponent<UISprite>().spriteName = string.Format("rank_{0}", rankStr);
			viewBot.SetActive(true);
		} else {
			GameObject viewOver = this.transform.FindChild("Background/RankMany").gameObject;
			GameObject viewOverRankOne = viewOver.transform.FindChild("Rank1").gameObject;
			GameObject viewOverRankTen = viewOver.transform.FindChild("Rank10").gameObject;
			if(rankingNumber >= 10) {
				viewOverRankTen.GetComponent<UISprite>().spriteName = string.Format("ranking_{0}", rankStr.Substring(0, 1));
				viewOverRankTen.SetActive(true);
				viewOverRankOne.GetComponent<UISprite>().spriteName = string.Format("ranking_{0}", rankStr.Substring(1, 1));
			} else {
				// A single digit from 4 to 9 is moved to x 7 and the tens sprite is hidden.
				viewOverRankOne.transform.localPosition = new Vector3(7f, 0f, 0f);
				viewOverRankOne.GetComponent<UISprite>().spriteName = string.Format("ranking_{0}", rankStr);
				viewOverRankTen.SetActive(false);
			}
			viewOver.SetActive(true);
		}
		
		// 背景表示
		UISprite background = this.transform.FindChild("Background").GetComponent<UISprite>();
		if(rankingNumber == 1) {
			background.spriteName = "rankreward2_1";
		} else if(rankingNumber == 2) {
			background.spriteName = "rankreward2_2";
		} else if(rankingNumber == 3) {
			background.spriteName = "rankreward2_3";
		}
		
		int count = 1;
		foreach(LeagueReward item in leagueRewards) {
			GameObject content = this.transform.Find(string.Format("Background/ItemThumbnail{0}", count)).gameObject;
			GameObject itemAmount = content.transform.FindChild("Box/ItemAmount").gameObject;
			UISprite box = content.transform.FindChild("Box").GetComponent<UISprite>();
			
			// Box sprites change only for ranks 1 to 3; other ranks keep the prefab's box.
			if(rankingNumber == 1) {
				box.spriteName = "rankreward2_1_box";
			} else if(rankingNumber == 2) {
				box.spriteName = "rankreward2_2_box";
			} else if(rankingNumber == 3) {
				box.spriteName = "rankreward2_3_box";
			}
			
			RewardView view = new RewardView(item.item_id, item.kind, item.item_num);
			view.SetImage(content, RewardView.ImageType.Icon);
			// The amount is set through SetMissionRewardNum here, while the single-reward row uses
			// SetLoginRewardNum.
			view.SetMissionRewardNum(itemAmount.GetComponent<UILabel>());
			
			content.SetActive(true);
			
			// Slots run from 1 to 3, so rewards beyond the third for a rank are not shown.
			if(++count > 3) {
				break;
			}
		}
	}
}
