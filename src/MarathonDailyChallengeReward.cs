/*
 * Builds one reward row. Generate instantiates the base prefab from Resources, adds a red or green
 * background child, and fills the row's labels and icon from a reward dictionary. The base prefab
 * must carry this component, because Generate fetches it from the new object to call Initialize.
 */
using UnityEngine;
using System.Collections.Generic;

public class MarathonDailyChallengeReward : MonoBehaviour {
	public enum BGType {
		Red,
		Green,
	}
	
	const string BasePrefabPath = "Prefabs/Dialog/RunDialog/MarathonDailyChallengeReward";
	const string GreenBGPrefabPath = "Prefabs/Dialog/RunDialog/RewardBG[Geen]";
	const string RedBGPrefabPath = "Prefabs/Dialog/RunDialog/RewardBG[Red]";
	
	public static Transform Generate (BGType bgType, string instanceName, Dictionary<string, object> param) {
		GameObject go = Instantiate(Resources.Load<GameObject>(BasePrefabPath)) as GameObject;
		go.name = instanceName;
		
		switch (bgType) {
		case BGType.Red:
			GenerateBG(RedBGPrefabPath, go.transform);
			break;
		case BGType.Green:
			GenerateBG(GreenBGPrefabPath, go.transform);
			break;
		default:
			break;
		}
		
		MarathonDailyChallengeReward marathonDailyChallengeReward = go.GetComponent<MarathonDailyChallengeReward>();
		marathonDailyChallengeReward.Initialize(param);
		
		return go.transform;
	}

	/// <summary>
	/// Expects the keys distance, item_id, item_kind and item_num; a missing key throws from the
	/// dictionary indexer before any later label is set.
	/// </summary>
	void Initialize (Dictionary<string, object> param) {
		UILabel distanceLabel = this.transform.Find("Distance").GetComponent<UILabel>();
		distanceLabel.text = string.Format("{0:#,0}m", param["distance"].ToInt());
		
		int itemId = param["item_id"].ToInt();
		int itemKind = param["item_kind"].ToInt();
		int itemAmount = param["item_num"].ToInt();
		
		RewardView reward = new RewardView(itemId, itemKind, itemAmount);
		
		GameObject iconObject = this.transform.Find("Icon").gameObject;
		reward.SetImage(iconObject, RewardView.ImageType.Icon);
		
		UILabel nameLabel = this.transform.Find("Name").GetComponent<UILabel>();
		reward.SetRewardName(nameLabel);
		
		UILabel amountLabel = this.transform.Find("Amount").GetComponent<UILabel>();
		reward.SetRewardNum(amountLabel);
	}
	
	static void GenerateBG (string path, Transform parentTransform) {
		GameObject go = Instantiate(Resources.Load<GameObject>(path)) as GameObject;
		go.name = "BG";
		// SetParent keeps the world position, so the background is not moved to the parent's
		// origin here.
		go.transform.SetParent(parentTransform);
	}
}
