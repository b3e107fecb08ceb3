/*
 * Shows the event mission dialog as a row of character tabs, one per mission category plus an
 * optional extra tab, with buttons for a reward list and a help tutorial. Awake wires the buttons
 * and subscribes to the Modal.Close topic. Start fills the labels and builds the tabs, and
 * OnClickCategory makes exactly one tab active. From the moment the tutorial starts until 0.5
 * seconds after Modal.Close is published, isOpendModalController blocks tab, reward, help and
 * close clicks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Kuchen;

public class EventMissionTop2 : DialogBase
{
    /// <summary>
    /// Prefab instantiated once per mission category as a normal tab.
    /// </summary>
    public GameObject characterTabBasePrefab;
	/// <summary>
	/// Prefab instantiated for the extra tab when the event has one.
	/// </summary>
	public GameObject characterTabExtraPrefab;

    protected override void Awake()
    {
        GameObject objBtnClose = this.transform.FindChild("BG/Button").gameObject;
		UIEventListener.Get(objBtnClose).onClick = this.OnClickClose;
		
		GameObject rewardList = this.transform.FindChild("BG/BtnRewardList").gameObject;
		UIEventListener.Get(rewardList).onClick = this.OnClickRewardSheetList;

		GameObject Overview = this.transform.FindChild("BG/BtnMissionDescription").gameObject;
		UIEventListener.Get(Overview).onClick = this.OnClickDescription;
		
		box = this.transform.FindChild("BG/Box").gameObject;

        pos = new Vector3(0, 0, 0);
        sca = new Vector3(1, 1, 1);
        qi = Quaternion.identity;

		// Subscribing in Awake means the Modal.Close handler is registered before any help click
		// can open the tutorial.
		SetModalSubscribe();
    }

    /// <summary>
    /// Tab objects keyed by index. Normal tabs use 1, 2, 3 and so on in category order, and the
    /// extra tab uses categoryTabExtraIndex.
    /// </summary>
    private Dictionary<int, GameObject> categoryTab = new Dictionary<int, GameObject>();

	/// <summary>
	/// Fixed dictionary key for the extra tab, kept apart from the sequential keys of the normal
	/// tabs.
	/// </summary>
	private int categoryTabExtraIndex = 999;

    protected override void Start()
    {
        UILabel titleLbl = this.transform.FindChild("BG/Title/Sub/Label").GetComponent<UILabel>();
        titleLbl.text = GameData.userData.eventMissionData.title;
		
		UILabel intervalLbl = this.transform.FindChild("BG/Title/Sub/LabelInterval").GetComponent<UILabel>();
		intervalLbl.text = L10n.Format("期間：{0} ～ {1}", GameData.userData.eventMissionData.start_at.ToString(L10n.Get("M/d H:mm")), GameData.userData.eventMissionData.end_at.ToString(L10n.Get("M/d H:mm")));

		UILabel missionInfoLbl = this.transform.FindChild("BG/Label1").GetComponent<UILabel>();
		missionInfoLbl.text = L10n.Get("各キャラのミッションをすべてクリアでビンゴ！\nもっとごほうびがゲットできるゾ！");

		SetViewList();
        AudioUtil.PlaySingleVoice(AudioUtil.Words.SayMission);
    }

    private GameObject box;
    private Vector3 pos, sca;
    private Quaternion qi;
    /// <summary>
    /// Creates one normal tab per category in dictionary order, then the extra tab if the event has
    /// one. It selects the extra tab first if it exists, and tab 1 otherwise.
    /// </summary>
    private void SetViewList()
    {
		Dictionary<string, object> categorys = GameData.userData.eventMissionData.missionCategory;

		int index = 1;
		foreach (KeyValuePair<string, object> pair in categorys) {
			GameObject characterTab = GameObject.Instantiate(this.characterTabBasePrefab) as GameObject;
			characterTab.transform.parent = box.transform;
			characterTab.transform.localPosition = this.pos;
			characterTab.transform.localRotation = this.qi;
			characterTab.transform.localScale = this.sca;
			characterTab.name = string.Format("TabCharacter_{0}", index);
			CharacterTabNormal script = characterTab.GetComponent<CharacterTabNormal>();
			script.tabIndex = index;
			script.onClickCategory = OnClickCategory;
			script.category = new EventMissionDataCategory.Status(pair.Value as Dictionary<string, object>);
			script.Draw();
			this.categoryTab[index] = characterTab;
			index++;
		}

		// エクストラのタブ
		if (GameData.userData.eventMissionData.isExtra) {
			GameObject characterTab = GameObject.Instantiate(this.characterTabExtraPrefab) as GameObject;
			characterTab.transform.parent = box.transform;
			characterTab.transform.localPosition = this.pos;
			characterTab.transform.localRotation = this.qi;
			characterTab.transform.localScale = this.sca;
			characterTab.name = string.Format("TabCharacter_{0}", index);
			CharacterTabExtra script = characterTab.GetComponent<CharacterTabExtra>();
			script.tabIndex = index;
			// The extra tab receives two numbers: its position, one after the last normal tab, and
			// its dictionary key. With 3 categories it gets tabIndex 4 and key 999.
			script.tabExtraIndex = this.categoryTabExtraIndex;
			script.onClickCategory = OnClickCategory;
			script.Draw();
			this.categoryTab[this.categoryTabExtraIndex] = characterTab;

			// isFirst skips the select sound for this automatic first selection.
			OnClickCategory(this.categoryTabExtraIndex, true);
		} else {
			// With no categories, key 1 is absent, so no tab becomes active.
			OnClickCategory(1, true);
		}

        this.box.SetActive(true);
    }

	private bool isOpendModalController;

	private bool IsOpendModal()
	{
		return this.isOpendModalController;
	}

    /// <summary>
    /// Activates the tab whose key equals categoryIndex and calls its OnClickBingoMount(1). Every
    /// other tab is deactivated, so an unknown index leaves all tabs inactive.
    /// </summary>
    public void OnClickCategory(int categoryIndex, bool isFirst = false)
	{
		if(IsOpendModal()){ return; }
        if (!isFirst) this.SEPlaySelect();
        foreach (KeyValuePair<int, GameObject> pair in this.categoryTab) {
			CharacterTabBase tab = pair.Value.GetComponent<CharacterTabBase>();
			if (pair.Key == categoryIndex) {
				tab.IsTabActive(true);
				tab.OnClickBingoMount(1);
			}
			else {
				tab.IsTabActive(false);
			}
		}
	}
	
	public void OnClickRewardSheetList(GameObject go)
	{
		if(IsOpendModal()){ return; }
		
		VoicePlay("say_gohoubi");
		GameObject modal = DialogController.Open(this.gameObject, "EventMission/EventMissionRewardList", false);
		// The sheet component is on the child named DialogBase.childName inside the newly opened
		// dialog, and Draw fills it.
		RewardListSheet listSheet = modal.transform.FindChild(DialogBase.childName).GetComponent<RewardListSheet>();
		listSheet.Draw();
	}

	public void OnClickDescription(GameObject go)
	{
		if(IsOpendModal()){ return; }
		VoicePlay("say_fumufumu");
		// The coroutine is started by its name string.
		StartCoroutine("StartTutorial");
	}
	
	/// <summary>
	/// Sets the block flag immediately. It then publishes Modal.Open one frame later and, one more
	/// frame later, sends the help asset bundle name to the tutorial's initialize topic.
	/// </summary>
	private IEnumerator StartTutorial()
	{
		isOpendModalController = true;
		yield return null;
		this.Publish("Modal.Open", ButtonModalOpen.Modal.ModalTutorial.ToString());
		yield return null;
		this.Publish(Modal.ModalTutorial.InitializeTopic,GameData.userData.eventMissionData.helpAssetBundleName);
		yield break;
	}
	
	/// <summary>
	/// Runs on each Modal.Close and clears the block flag after a 0.5 second delay.
	/// </summary>
	private IEnumerator ModalFinish()
	{
		yield return new WaitForSeconds(0.5f);
		isOpendModalController = false;
	}
	
	private void SetModalSubscribe()
	{
		this.SubscribeAndStartCoroutine("Modal.Close", ModalFinish);
	}

	/// <summary>
	/// Ignored while the tutorial blocks input. Otherwise it plays a close voice line and closes
	/// the dialog.
	/// </summary>
	public void OnClickClose (GameObject go)
	{
		if(IsOpendModal()){ return; }
        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
        this.Close(gameObject);
    }
}
