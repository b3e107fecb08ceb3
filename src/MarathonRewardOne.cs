/*
 * Shows one ranking reward: it loads the item icon chosen by item id and kind, and writes the item
 * count as plain text.
 */
using UnityEngine;
using UnityEngine.UI;
using GalmeNo.Topic;

public class MarathonRewardOne : MonoBehaviour
{
	// ----- public -----
	public ImageInfoLoader imageInfoLoader;
	public Text textItemNum;

	// ランキング報酬を1つセットする
	public void SetReward(MarathonData.RewardItem reward)
	{
	    imageInfoLoader.Load(ImageInfo.RewardItemIcon( reward.itemId, reward.kind ));
		textItemNum.text = reward.itemNum.ToString();
	}
}
