/*
 * Shows the reward list modal. It puts one RewardSheet per mission category into a grid, then
 * shows the comp reward from the bingo data in a fixed slot. A costume comp reward becomes
 * clickable and opens a costume detail dialog. The grid is hidden while that dialog is open, and
 * its close callback shows the grid again.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardListSheet : DialogBase
{
	public GameObject rewardSheetPrefab;
	private UIGrid uiGrid;
	/// <summary>
	/// Stays zero until a costume comp reward is found. OnClickSelectCosplay does nothing while it
	/// is zero.
	/// </summary>
	private int cosplayId;
	
	protected override void Awake()
	{
        GameObject objBtnClose = this.transform.FindChild("BG/Button").gameObject;
		UIEventListener.Get(objBtnClose).onClick = this.Close;
		this.uiGrid = this.transform.FindChild("BG/RewardScrollView/RewardGrid").GetComponent<UIGrid>();
	}

	public void Draw ()
	{
		Dictionary<string, object> categorys = GameData.userData.eventMissionData.missionCategory;
		
		Vector3 pos = new Vector3(0, 0, 0);
		Vector3 sca = new Vector3(1, 1, 1);
		Quaternion qi = Quaternion.identity;

		// Sheet positions start at 1. RewardSheet uses the number to choose its background sprite.
		int index = 1;
		foreach (KeyValuePair<string, object> pair in categorys) {
			GameObject obj = GameObject.Instantiate(this.rewardSheetPrefab) as GameObject;
			obj.transform.parent = this.uiGrid.transform;
			obj.transform.localPosition = pos;
			obj.transform.localRotation = qi;
			obj.transform.localScale = sca;
			
			EventMissionDataCategory.Status category = new EventMissionDataCategory.Status(pair.Value as Dictionary<string, object>);

			RewardSheet script = obj.GetComponent<RewardSheet>();
			script.category = category;
			script.categoryIndex = index;
			script.Draw();

			index++;
		}
		
		// The sheets are all created at the grid origin, so the grid must lay them out.
		this.uiGrid.repositionNow = true;

		Dictionary<string, object> reward = GameData.userData.eventMissionData.missionBingo;
		// Only the comp entry is used, and the loop stops after drawing the first one found.
		foreach (KeyValuePair<string, object> pair in reward) {
			if (pair.Key != "comp")
				continue;
			EventMissionDataList.Comp mission = new EventMissionDataList.Comp(pair.Value as Dictionary<string, object>);
			GameObject rewardObj = this.transform.FindChild("BG/Reward").gameObject;
			GameObject rewardImgObj = rewardObj.transform.Find("RewardImg").gameObject;
			UILabel rewardNumObj = rewardObj.transform.Find("RewardNum").GetComponent<UILabel>();
			UISprite rareObj = rewardObj.transform.Find("Rare").GetComponent<UISprite>();
			RewardView  view = new RewardView(mission.item_id, mission.kind, mission.item_num);
			view.SetImage(rewardImgObj, RewardView.ImageType.Enable);
			view.SetRewardNum(rewardNumObj);

			// The rarity sprite comes from the costume master record, so only a costume (kind 5)
			// comp reward sets it; other rewards keep the default sprite.
			if (mission.kind == 5) {
				CosplayBase cosplayBase = view.GetMasterCosplayBase();
				rareObj.spriteName = cosplayBase.imgRare;
			}

			if (mission.IsCleared())
				this.transform.FindChild("BG/Reward/RewardGet").gameObject.SetActive(true);
			if (mission.kind == 5) {
				// The stored id is converted from the item id and kind. It is used later when the
				// costume detail dialog opens.
				this.cosplayId = ItemType.convertItemIdFromKind(mission.item_id, mission.kind);
				UIEventListener.Get(rewardObj).onClick = OnClickSelectCosplay;
			}

			rewardObj.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Adds a random close voice line before DialogBase closes the modal.
	/// </summary>
	public override void Close (GameObject go)
	{		
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		base.Close(go);
	}

	public void OnClickSelectCosplay (GameObject go)
	{
		if (this.cosplayId == 0)
			return;
		// Hides the sheet grid while the costume detail dialog is open. OnClickCloseCosplayDetail
		// shows it again.
		this.uiGrid.transform.gameObject.SetActive(false);
		GameObject modal = DialogController.Open(this.gameObject, "CosplayDetail", false);
		GameObject childObj = modal.transform.FindChild(DialogBase.childName).gameObject;
		CosplayDetail script = childObj.GetComponent<CosplayDetail>();
		script.clickCloseCosplayDetail = this.OnClickCloseCosplayDetail;
		script.SetCosplayID(this.cosplayId, CosplayBoxEffect.Tab.Alone, true);
	}

	private void OnClickCloseCosplayDetail ()
	{
		this.uiGrid.transform.gameObject.SetActive(true);
	}
}
