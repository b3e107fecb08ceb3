/*
 * Fills one daily challenge reward row: it marks the row cleared or not by comparing numbers, then
 * sets the item icon, the distance, and the reward's name and amount text.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardDailyChallenge : MonoBehaviour
{
	public GameObject imageBackgroundNonClear;
	public GameObject imageBackgroundCleared;

	public GameObject imageClear;

	public Text textDistace;

	public Text itemName;
	public Text itemNum;

	public ImageInfoLoader imageLoader;

	/// <summary>
	/// A challenge counts as cleared when clearedNo is at or above its number, e.g. clearedNo 3
	/// clears challenges 1 to 3 and leaves 4 uncleared; both backgrounds and the clear mark switch
	/// together.
	/// </summary>
	public void SetDailyChallenge(MarathonData.DailyChallenge dailyChallenge,int clearedNo)
	{
		// 背景
		if(clearedNo >= dailyChallenge.no )
		{
			imageBackgroundCleared.SetActive(true);
			imageBackgroundNonClear.SetActive(false);
			imageClear.SetActive(true);
		}else{
			imageBackgroundCleared.SetActive(false);
			imageBackgroundNonClear.SetActive(true);
			imageClear.SetActive(false);
		}

		// アイテムアイコン
		imageLoader.Load(ImageInfo.RewardItemIcon( dailyChallenge.reward.itemId, dailyChallenge.reward.kind ));

		// 距離
		textDistace.text = dailyChallenge.DistanceStr();

		// アイテムテキスト
		var rewardView = dailyChallenge.reward.GetRewardView();
		itemName.text = rewardView.GetRewardName();
		itemNum.text = rewardView.GetRewardNumAndUnit();
	}
}
