/*
 * Draws one league reward row: a rank badge, a background for the top three, and the reward's
 * icon, amount and name taken from leagueReward through RewardView. leagueReward must be set
 * before Draw is called.
 */
using UnityEngine;

public class RewardList : MonoBehaviour
{
	public LeagueReward leagueReward;
	public ItemType itemType;

	public void Draw()
	{
		int itemRank = leagueReward.rank;
		string rankStr = leagueReward.rank.ToString();
		// Ranks up to 3 use a single rank_N sprite; higher ranks are built from digit sprites.
		if(itemRank <= 3) {
			GameObject viewBot = this.transform.FindChild("Background/RankOne").gameObject;
			viewBot.GetComponent<UISprite>().spriteName = string.Format("rank_{0}", rankStr);
			viewBot.SetActive(true);
		} else {
			GameObject viewOver = this.transform.FindChild("Background/RankMany").gameObject;
			GameObject viewOverRankOne = viewOver.transform.FindChild("Rank1").gameObject;
			GameObject viewOverRankTen = viewOver.transform.FindChild("Rank10").gameObject;
			if(itemRank >= 10) {
				// The tens and ones digits go into separate sprites, so rank 25 gives ranking_2
				// and ranking_5. A three-digit rank shows only its first two digits.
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
		// Ranks other than 1 to 3 keep the prefab's background sprite.
		if(itemRank == 1) {
			background.spriteName = "rankreward_1";
		} else if(itemRank == 2) {
			background.spriteName = "rankreward_2";
		} else if(itemRank == 3) {
			background.spriteName = "rankreward_3";
		}
		
		GameObject thumbnail = this.transform.Find("Background/ItemThumbnail").gameObject;
		GameObject itemAmount = this.transform.Find("Background/ItemAmount").gameObject;
		GameObject itemName = this.transform.Find("Background/ItemName").gameObject;
		RewardView view = new RewardView(leagueReward.item_id, leagueReward.kind, leagueReward.item_num);
		view.SetImage(thumbnail, RewardView.ImageType.Icon);
		view.SetLoginRewardNum(itemAmount.GetComponent<UILabel>());
		
		// These three kinds get font size 28; other kinds keep the prefab's size.
		switch((ItemType.Kind)leagueReward.kind) {
		case ItemType.Kind.Cosplay:
			itemName.GetComponent<UILabel>().fontSize = 28;
			break;
		case ItemType.Kind.Supporter:
			itemName.GetComponent<UILabel>().fontSize = 28;
			break;
		case ItemType.Kind.Adult:
			itemName.GetComponent<UILabel>().fontSize = 28;
			break;
		}
		itemName.GetComponent<UILabel>().text = view.GetRewardName();
		
		thumbnail.SetActive(true);
	}
}
