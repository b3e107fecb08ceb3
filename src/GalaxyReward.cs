/*
 * Runs a dialog that switches between two reward tabs, a shared UFO-point tab and a personal tab.
 * Each tab shows its best reward, the matching point total and a scrolling list of achievement
 * rows. Initialize or InitializeExtraOpen must store the GalaxyData first, otherwise ShowAll and
 * ShowSelf do nothing. Every tab switch goes through ClickRewards, which locks input, redraws the
 * three view sections from isRewardsAll and starts a list coroutine that builds its rows once,
 * resets the scroll and unlocks input. Tapping the best reward opens a costume detail dialog while
 * both lists are hidden.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GalaxyReward : DialogBase {

	//****************************************
	//* Field
	//****************************************
	
	private GalaxyData galaxyData;
	
	/// <summary>
	/// True while the shared tab is shown; SetBestRewardView, SetPointsView, SetRewardView and
	/// PostCloseModal all branch on it.
	/// </summary>
	private bool isRewardsAll;
	/// <summary>
	/// Set once the shared list has been built, so later visits to that tab only reset the scroll
	/// instead of adding the rows again.
	/// </summary>
	private bool isInitializeRewardsAll;
	/// <summary>
	/// Same as the shared flag above, for the personal list.
	/// </summary>
	private bool isInitializeRewardsSelf;
	private bool isInitialize;
	/// <summary>
	/// Item id of the best reward when it is a costume, otherwise 0; OnClickCosplayDetail does
	/// nothing while it is 0.
	/// </summary>
	private int bestRewardCosplayId;
	/// <summary>
	/// Input lock: cleared when a tab switch or the detail dialog starts, and set again when the
	/// list coroutine ends or the detail dialog closes, so taps in between are ignored.
	/// </summary>
	private bool isButtonEnable;
	/// <summary>
	/// When set, the personal list shows only the first extra-stage row rather than one per cleared
	/// extra stage.
	/// </summary>
	private bool isExtraOpen;
	private GameObject prefabListReward;

	//****************************************
	//* Awake・Start
	//****************************************
	
	protected override void Awake() {
		// Loaded once here and instantiated for every row by both list coroutines.
		prefabListReward = Resources.Load<GameObject>("Prefabs/Dialog/EventUfo/UfoRewardList2");
		UILabel rewardNote = transform.FindChild("note1").GetComponent<UILabel>();
		rewardNote.text = L10n.Get("「みんなのUFOpt」ごほうびはイベント終了後じゅしん箱に届きます。");
	}

	protected override void Start() {
		GameObject closeBtn = transform.FindChild("Button").gameObject;
		GameObject AllButton = transform.FindChild("Box/All").gameObject;
		GameObject OneButton = transform.FindChild("Box/One").gameObject;
		GameObject BestReward = transform.FindChild("BestReward").gameObject;
		
		UIEventListener.Get(closeBtn).onClick = Close;
		UIEventListener.Get(AllButton).onClick = OnClickRewardsAll;
		UIEventListener.Get(OneButton).onClick = OnClickRewardsSelf;
		UIEventListener.Get(BestReward).onClick = OnClickCosplayDetail;
	}

	//****************************************
	//* UI設定
	//****************************************
	
	public void Initialize(GalaxyData galaxyData__) {
		// Unlocks input and marks the dialog ready; ShowAll and ShowSelf check this flag.
		galaxyData = galaxyData__;
		isButtonEnable = true;
		isInitialize = true;
	}

	public void InitializeExtraOpen(GalaxyData galaxyData__) {
		galaxyData = galaxyData__;
		isButtonEnable = true;
		isInitialize = true;
		isExtraOpen = true;
	}

	public void ShowAll() {
		if (!isInitialize) {
			return;
		}

		// Set to the opposite tab first because ClickRewards returns early when the requested tab
		// equals the current one; isRewardsAll starts false, so without this the first ShowAll
		// would draw nothing.
		isRewardsAll = false;
		ClickRewards(true);
	}

	public void ShowSelf() {
		if (!isInitialize) {
			return;
		}
		
		// Same step as ShowAll, inverted, so the personal tab is always redrawn.
		isRewardsAll = true;
		ClickRewards(false);
	}

	//****************************************
	//* Select
	//****************************************
	
	private void SetBestRewardView() {
		
		// Reset so that a tab whose best reward is not a costume leaves the detail tap disabled.
		this.bestRewardCosplayId = 0;
		
		GameObject bgAll = transform.FindChild("BestReward/BgAll").gameObject;
		GameObject bgOne = transform.FindChild("BestReward/BgOne").gameObject;
		GameObject rewardGet = transform.FindChild("BestReward/RewardGet").gameObject;
		UILabel label = transform.FindChild("BestReward/Label").GetComponent<UILabel>();
		GameObject rewardImg = transform.FindChild("BestReward/RewardImg").gameObject;
		GameObject rewardNum = transform.FindChild("BestReward/RewardNum").gameObject;
		GameObject rare = transform.FindChild("BestReward/Rare").gameObject;
		
		if (isRewardsAll) {
			
			// Both branches work the same way: fetch the best achievement, print its threshold
			// with thousands separators (1234567 gives 1,234,567pt), then show only the reward row
			// whose no equals the best-reward number.
			GalaxyAchieveAll achieve = galaxyData.GetAchieveAllBest();
			List<Dictionary<string, string>> rewards = achieve.Rewards();
			
			label.text = string.Format("合計[ffd800]{0:#,0}pt[-]で\nゲット！", achieve.thresholdPoint);
			
			// The foreach casts each master-data row to the reward type, and the loop stops after
			// the first matching row.
			foreach (GalaxyAchieveRewardsAll reward in rewards) {
				if (reward.no != GalaxyAchieveRewardsAll.bestRewardNo) {
					continue;
				}
				
				RewardView imageA = new RewardView(reward.itemId, reward.kind, reward.itemNum);
				imageA.SetImage(rewardImg, RewardView.ImageType.Enable);
				imageA.SetRewardNum(rewardNum);
				
				// レアのON/OFF
				rare.SetActive(reward.kind == (int)ItemType.Kind.Cosplay);
				if (reward.kind == (int)ItemType.Kind.Cosplay) {
					this.bestRewardCosplayId = ItemType.convertItemIdFromKind(reward.itemId, reward.kind);
				}
				break;
			}
			
			// The got mark appears once the reached number is at least the best achievement's
			// number, e.g. achieveNoAll 5 against no 5 shows it.
			rewardGet.SetActive(galaxyData.achieveNoAll >= achieve.no);
			bgOne.SetActive(false);
			bgAll.SetActive(true);
		}
		else {
			
			GalaxyAchieveSelf achieve = galaxyData.GetAchieveSelfBest();
			List<Dictionary<string, string>> rewards = achieve.Rewards();
			
			label.text = string.Format("合計[ffd800]{0:#,0}pt[-]で\nゲット！", achieve.thresholdPoint);
			
			foreach (GalaxyAchieveRewardsSelf reward in rewards) {
				if (reward.no != GalaxyAchieveRewardsSelf.bestRewardNo) {
					continue;
				}
				
				RewardView imageA = new RewardView(reward.itemId, reward.kind, reward.itemNum);
				imageA.SetImage(rewardImg, RewardView.ImageType.Enable);
				imageA.SetRewardNum(rewardNum);
				
				// レアのON/OFF
				rare.SetActive(reward.kind == (int)ItemType.Kind.Cosplay);
				if (reward.kind == (int)ItemType.Kind.Cosplay) {
					this.bestRewardCosplayId = ItemType.convertItemIdFromKind(reward.itemId, reward.kind);
				}
				break;				
			}
			
			rewardGet.SetActive(galaxyData.achieveNoSelf >= achieve.no);
			bgAll.SetActive(false);
			bgOne.SetActive(true);
		}
	}
	
	private void SetPointsView() {
		
		GameObject pointAll = transform.FindChild("Points/All").gameObject;
		GameObject pointOne = transform.FindChild("Points/One").gameObject;
		
		// The shared tab takes the first case that matches: result open shows the total, tallying
		// or last spurt shows a message, a positive running total shows the total, and anything
		// else shows the tallying message.
		if (isRewardsAll) {
			UILabel resultPoint = pointAll.transform.FindChild("pt").GetComponent<UILabel>();
			UILabel resultPointInfomation = pointAll.transform.FindChild("Explain").GetComponent<UILabel>();

			// The message label is shown by default; only the two point cases swap it for the
			// number.
			resultPoint.gameObject.SetActive(false);
			resultPointInfomation.gameObject.SetActive(true);

			if (galaxyData.IsResultOpen()) {
				// point

				resultPointInfomation.gameObject.SetActive(false);
				resultPoint.gameObject.SetActive(true);

				resultPoint.text = string.Format("{0:#,0}pt", galaxyData.pointAll);
			}
			else if (galaxyData.IsAggregate()) {
				// 集計中文言の変更
				resultPointInfomation.text = L10n.Get("集計中！\n結果をお楽しみに！");
			}
			else if (galaxyData.isLastSpart) {
				// 終了まであと少し！
				resultPointInfomation.text = L10n.Get("終了まであと少し！\nみんなでUFOをたいじしよう！");
			}
			else if (galaxyData.pointAll > 0) {
				// ポイント途中経過
				resultPointInfomation.gameObject.SetActive(false);
				resultPoint.gameObject.SetActive(true);

				resultPoint.text = string.Format("{0:#,0}pt", galaxyData.pointAll);
			}
			else {
				// 従来文言
				resultPointInfomation.text = L10n.Get("集計中！");
			}
			
			pointOne.SetActive(false);
			pointAll.SetActive(true);
		}
		else {
			// The personal tab always shows its own total, even 0pt.
			UILabel resultPoint = pointOne.transform.FindChild("pt").GetComponent<UILabel>();
			resultPoint.text = string.Format("{0:#,0}pt", galaxyData.pointSelf);
			
			pointAll.SetActive(false);
			pointOne.SetActive(true);
		}
	}

	private void SetRewardView() {
		
		GameObject scrollViewAll = transform.FindChild("ScrollView/All").gameObject;
		GameObject scrollViewOne = transform.FindChild("ScrollView/One").gameObject;
		GameObject buttonAllOn = transform.FindChild("Box/All/BgOn").gameObject;
		GameObject buttonAllOff = transform.FindChild("Box/All/BgOff").gameObject;
		GameObject buttonOneOn = transform.FindChild("Box/One/BgOn").gameObject;
		GameObject buttonOneOff = transform.FindChild("Box/One/BgOff").gameObject;
		
		// Each tab button has on and off backgrounds; the selected tab gets BgOn and the other
		// gets BgOff.
		if (isRewardsAll) {
			buttonAllOff.SetActive(false);
			buttonAllOn.SetActive(true);
			buttonOneOn.SetActive(false);
			buttonOneOff.SetActive(true);

			scrollViewOne.SetActive(false);
			scrollViewAll.SetActive(true);

			// Started by name; this coroutine sets isButtonEnable back to true when it finishes.
			StartCoroutine("ListRewardsAll");
		}
		else {

			buttonAllOn.SetActive(false);
			buttonAllOff.SetActive(true);
			buttonOneOff.SetActive(false);
			buttonOneOn.SetActive(true);

			scrollViewAll.SetActive(false);
			scrollViewOne.SetActive(true);
			
			StartCoroutine("ListRewardsSelf");
		}
	}
	
	//****************************************
	//* Reward List
	//****************************************
	
	private IEnumerator ListRewardsAll() {

		UIScrollView scrollView = transform.FindChild("ScrollView").GetComponent<UIScrollView>();

		// Rows are built only on the first visit; later visits skip to resetting the scroll.
		if (!isInitializeRewardsAll) {
			
			UIGrid grid = transform.FindChild("ScrollView/All").GetComponent<UIGrid>();

			// The scroll view and grid are hidden one frame apart while rows are added, so the
			// half-built list is never visible.
			scrollView.gameObject.SetActive(false);
			yield return null;

			grid.gameObject.SetActive(false);
			yield return null;
			
			Vector3 pos = new Vector3(0f, 0f, 0f);
			Vector3 sca = new Vector3(1f, 1f, 1f);
			Quaternion qi = Quaternion.identity;
			
			// Rows come from master data for every achievement, not only the reached ones.
			List<Dictionary<string, string>> achieves = GameData.masterData.GetList("galaxy_achieve_all");
			foreach (GalaxyAchieveAll achieve in achieves) {
				GameObject viewList = UnityEngine.Object.Instantiate(prefabListReward) as GameObject;
				viewList.transform.parent = grid.gameObject.transform;
				viewList.transform.localPosition = pos;
				viewList.transform.localRotation = qi;
				viewList.transform.localScale = sca;
				// The name is 10000 minus the achievement number, so higher numbers get smaller
				// names: no 3 gives List9997 and no 12 gives List9988.
				viewList.name = string.Format("List{0}", (10000 - achieve.no).ToString());
				
				GalaxyRewardList2 rewardList = viewList.GetComponent<GalaxyRewardList2>();
				// The second argument marks the row as reached when achieveNoAll is at least its
				// number; one row is added per frame.
				rewardList.Show(achieve, galaxyData.achieveNoAll >= achieve.no, galaxyData.achieveNoAllBest, false);
				
				// 順番に出します
				yield return null;
			}
			
			// Repositioning is requested before the grid is enabled again, and one frame passes
			// before the scroll view is shown.
			grid.repositionNow = true;

			grid.gameObject.SetActive(true);
			yield return null;
			
			scrollView.gameObject.SetActive(true);

			this.isInitializeRewardsAll = true;
		}

		// Runs on every visit so the list starts from its initial position.
		scrollView.ResetPosition();

		isButtonEnable = true;

		yield break;
	}
	
	private IEnumerator ListRewardsSelf() {

		UIScrollView scrollView = transform.FindChild("ScrollView").GetComponent<UIScrollView>();

		if (!isInitializeRewardsSelf) {

			UIGrid grid = transform.FindChild("ScrollView/One").GetComponent<UIGrid>();

			scrollView.gameObject.SetActive(false);
			yield return null;

			grid.gameObject.SetActive(false);
			yield return null;

			// The counter gives each row a unique, falling name in creation order: 1000000000 - 1
			// gives List999999999, the next row List999999998, and it carries on through the extra
			// rows.
			int counter = 1;
			Vector3 pos = new Vector3(0f, 0f, 0f);
			Vector3 sca = new Vector3(1f, 1f, 1f);
			Quaternion qi = Quaternion.identity;
			
			List<Dictionary<string, string>> achieves = GameData.masterData.GetList("galaxy_achieve_self");
			foreach (GalaxyAchieveSelf achieve in achieves) {
				GameObject viewList = UnityEngine.Object.Instantiate(prefabListReward) as GameObject;
				viewList.transform.parent = grid.gameObject.transform;
				viewList.transform.localPosition = pos;
				viewList.transform.localRotation = qi;
				viewList.transform.localScale = sca;
				viewList.name = string.Format("List{0}", 1000000000 - counter++);
				
				GalaxyRewardList2 rewardList = viewList.GetComponent<GalaxyRewardList2>();
				rewardList.Show(achieve, galaxyData.achieveNoSelf >= achieve.no, galaxyData.achieveNoSelfBest);
				
				// 順番に出します
				yield return null;
			}

			// Extra-stage rows are added after the regular achievements only when the personal
			// extra flag is set.
			if (galaxyData.isExtraSelf) {
				GalaxyAchieveExtraSelf achieve = galaxyData.GetAchieveExtraSelf();

				// With isExtraOpen the count is 0, which gives one row; otherwise the inclusive
				// loop makes extraClearCountSelf 2 build rows for i = 0, 1 and 2.
				int extraClearCount = this.isExtraOpen ? 0 : galaxyData.extraClearCountSelf;

				for (int i = 0; i <= extraClearCount; i++) {
					
					GameObject viewList = UnityEngine.Object.Instantiate(prefabListReward) as GameObject;
					viewList.transform.parent = grid.gameObject.transform;
					viewList.transform.localPosition = pos;
					viewList.transform.localRotation = qi;
					viewList.transform.localScale = sca;
					viewList.name = string.Format("List{0}", 1000000000 - counter++);
					
					GalaxyRewardList2 rewardList = viewList.GetComponent<GalaxyRewardList2>();
					// The third argument is true for every row but the last, e.g. with a count of
					// 2 it is true for i 0 and 1 and false for 2; the fourth is false for the
					// plain row.
					rewardList.Show(achieve, i, !(i == extraClearCount), false);
					
					// 順番に出します
					yield return null; 
					
					// 毎回ステップ達成報酬ある
					if (achieve.IsSteppedClear(i + 1)) {
						// When stage i + 1 has a step reward, a second row for the same i is added
						// with the fourth argument true.
						GameObject viewListExtra = UnityEngine.Object.Instantiate(prefabListReward) as GameObject;
						viewListExtra.transform.parent = grid.gameObject.transform;
						viewListExtra.transform.localPosition = pos;
						viewListExtra.transform.localRotation = qi;
						viewListExtra.transform.localScale = sca;
						viewListExtra.name = string.Format("List{0}", 1000000000 - counter++);
						
						GalaxyRewardList2 rewardListExtra = viewListExtra.GetComponent<GalaxyRewardList2>();
						rewardListExtra.Show(achieve, i, !(i == extraClearCount), true);
						
						// 順番に出します
						yield return null; 
					}
				}
			}
			
			grid.repositionNow = true;

			grid.gameObject.SetActive(true);
			yield return null;

			scrollView.gameObject.SetActive(true);

			this.isInitializeRewardsSelf = true;
		}

		scrollView.ResetPosition();

		isButtonEnable = true;

		yield break;
	}
	
	//****************************************
	//* イベント
	//****************************************
	
	private void ClickRewards(bool rewardsAll) {
		
		// A tap on the tab already shown is ignored.
		if (isRewardsAll == rewardsAll) {
			return;
		}
		
		if (!isButtonEnable) {
			return;
		}
		// Stays locked until the list coroutine finishes, so a tap during building cannot start a
		// second coroutine.
		isButtonEnable = false;

		AudioPlayer.PlaySingleSE("Select");

		// All three view setters below read isRewardsAll, so it must be set before them.
		isRewardsAll = rewardsAll;
		
		SetBestRewardView();
		SetPointsView();
		SetRewardView();
	}
	
	public void OnClickRewardsAll(GameObject go) {
		ClickRewards(true);
	}
	
	public void OnClickRewardsSelf(GameObject go) {
		ClickRewards(false);
	}

	public void OnClickCosplayDetail(GameObject go) {

		// 0 means the best reward is not a costume, so there is no detail to open.
		if (this.bestRewardCosplayId == 0) {
			return;
		}

		if (!isButtonEnable) {
			return;
		}
		isButtonEnable = false;
		
		// Both lists are hidden while the detail dialog is open; PostCloseModal, set as its close
		// callback, brings back the current tab's list and unlocks input.
		this.PreOpenModal();

		GameObject viewDialog = DialogController.Open(this.gameObject, "CosplayDetail", false);
		GameObject dialod = viewDialog.transform.FindChild(childName).gameObject;
		CosplayDetail dlg = dialod.GetComponent<CosplayDetail>();
		dlg.clickCloseCosplayDetail = this.PostCloseModal;
		dlg.SetCosplayID(this.bestRewardCosplayId, CosplayBoxEffect.Tab.Alone, true);
	}

	private void PreOpenModal() {
		GameObject scrollViewAll = transform.FindChild("ScrollView/All").gameObject;
		GameObject scrollViewOne = transform.FindChild("ScrollView/One").gameObject;

		scrollViewAll.SetActive(false);
		scrollViewOne.SetActive(false);
	}

	private void PostCloseModal() {

		GameObject scrollViewAll = transform.FindChild("ScrollView/All").gameObject;
		GameObject scrollViewOne = transform.FindChild("ScrollView/One").gameObject;
		
		// Only the list of the tab in use is shown again.
		scrollViewAll.SetActive(this.isRewardsAll);
		scrollViewOne.SetActive(!this.isRewardsAll);

		isButtonEnable = true;
	}
	
	//****************************************
	//* Modal
	//****************************************

	public override void Close(GameObject go) {
		// Plays a random close voice before the normal close.
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		base.Close(go);
	}
}
