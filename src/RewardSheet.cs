/*
 * Draws one category's reward sheet. It sets a background chosen by sheet position, the category's
 * character, the category's bingo reward if there is one, and one RewardBingoMount cell per
 * mission in the category. Awake caches the child widgets. Draw needs category, categoryIndex and
 * missioinCharaYard to be set before it is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardSheet : MonoBehaviour
{
	public GameObject bingoMountPrefab;
	public EventMissionDataCategory.BaseCategory category;
	public GameObject missioinCharaYard;
	public int categoryIndex = 1;

	private List<EventMissionDataList.BaseData> listMission;
	private UISprite bg, chara;
	private UIGrid uiGrid;

	private void Awake()
	{
		this.bg = this.transform.FindChild("BG").GetComponent<UISprite>();
		this.chara = this.transform.FindChild("BG/Chara").GetComponent<UISprite>();
		this.uiGrid = this.transform.FindChild("BG/RewardGrid").GetComponent<UIGrid>();
	}

	public void Draw ()
	{
		// For example, categoryIndex 2 selects the sprite em_rewardsheet2.
		this.bg.spriteName = string.Format("em_rewardsheet{0}", this.categoryIndex);

		this.chara.atlas = this.missioinCharaYard.GetComponent<MissionCharacterYard>().GetCharaAtlas(this.category.CharaAtlasIndex());
		this.chara.spriteName = this.category.CharaSpriteName();

		Dictionary<string, object> reward = GameData.userData.eventMissionData.missionBingo;
		// Bingo data is keyed by the category id as a string. A category without an entry keeps
		// its reward slot hidden.
		if (reward.ContainsKey(this.category.category_id.ToString())) {
			GameObject rewardObj = this.transform.FindChild("BG/Reward").gameObject;
			GameObject rewameImgObj = rewardObj.transform.Find("RewardImg").gameObject;
			UILabel numberLabelObj = rewardObj.transform.Find("RewardNum").GetComponent<UILabel>();
			EventMissionDataList.BaseData rewardData = new EventMissionDataList.Bingo(reward[this.category.category_id.ToString()] as Dictionary<string, object>);
			RewardView view = new RewardView(rewardData.item_id, rewardData.kind, rewardData.item_num);
			view.SetImage(rewameImgObj, RewardView.ImageType.Icon);
			view.SetRewardNum(numberLabelObj);
			
			// The WordBingo mark appears only when the category's bingo reward is cleared.
			if (rewardData.IsCleared())
				this.transform.FindChild("BG/WordBingo").gameObject.SetActive(true);
			rewardObj.SetActive(true);
		}

		// 報酬リスト
		Dictionary<int, List<EventMissionDataList.BaseData>> categoryAll = GameData.userData.eventMissionData.missionCategoryDataAll;
		// Looked up by the integer category id. The Dictionary indexer throws if the category has
		// no mission list.
		this.listMission = categoryAll[this.category.category_id.ToInt()];
		
		int index = 1;
		Vector3 pos = new Vector3(0, 0, 0);
		Vector3 sca = new Vector3(1, 1, 1);
		Quaternion qi = Quaternion.identity;
		foreach (EventMissionDataList.BaseData mount in listMission) {
			// Null entries are skipped without advancing index, so names stay consecutive. For
			// example, a null between two missions still gives BingoMount_1 and BingoMount_2.
			if (mount == null) continue;

			GameObject obj = GameObject.Instantiate(this.bingoMountPrefab) as GameObject;
			obj.transform.parent = uiGrid.transform;
			obj.transform.localPosition = pos;
			obj.transform.localRotation = qi;
			obj.transform.localScale = sca;
			obj.name = string.Format("BingoMount_{0}", index);
			RewardBingoMount script = obj.GetComponent<RewardBingoMount>();
			script.bingoInfo = mount;
			script.Draw();

			index++;
		}

		// The mounts are all created at the origin, so the grid must lay them out.
		this.uiGrid.repositionNow = true;
	}
}
