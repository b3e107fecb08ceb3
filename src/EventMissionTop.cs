/*
 * Shows an event's missions in a dialog that switches between scrollable grids of not-cleared,
 * cleared and bingo missions. Awake caches child objects by hierarchy path and wires the close and
 * change buttons. Start fills the title, period and bingo counter, maps each list type to its
 * grid, and draws the first list. Each press of the change button moves changeMissionType along a
 * fixed cycle, swaps the button image and calls SetViewList. SetViewList hides every grid, builds
 * the chosen grid once from GameData's mission dictionaries, and shows either that grid or an
 * empty-state image. Update then waits 0.1 seconds before resetting the scroll position and
 * revealing the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventMissionTop: DialogBase
{
	/// <summary>
	/// Prefab instantiated as a category header row in the cleared and not-cleared grids.
	/// </summary>
	public GameObject missionCategoryPrefab;
	/// <summary>
	/// Prefab instantiated for each mission row in all three grids.
	/// </summary>
	public GameObject missionListPrefab;

	/// <summary>
	/// Looks up each child by a fixed path. Unity's FindChild returns null for a path that is not
	/// found, so renaming a child in the prefab makes the matching line fail with a null reference.
	/// </summary>
	protected override void Awake()
	{
		GameObject objBtnClose = this.transform.FindChild("BG/Button").gameObject;
		GameObject objBtnChange = this.transform.FindChild("BG/ButtonChange").gameObject;
		UIEventListener.Get(objBtnClose).onClick = this.OnClickClose;
		UIEventListener.Get(objBtnChange).onClick = this.OnClickChange;

		// Both the visible sprite and the UIButton's normalSprite are cached, and OnClickChange
		// sets them together so the button's idle state shows the new image.
		uiSpriteChange = objBtnChange.transform.FindChild("Background").GetComponent<UISprite>();
		uiButtonChange = objBtnChange.GetComponent<UIButton>();

		// The panel and the scroll view sit on the same ScrollView child. The panel's alpha hides
		// the list while it is being rebuilt.
		uiScrollPanel = this.transform.FindChild("BG/ScrollView").GetComponent<UIPanel>();
		uiScrollView = this.transform.FindChild("BG/ScrollView").GetComponent<UIScrollView>();

		chrObj = this.transform.FindChild("BG/chr").gameObject;
		noneClearObj = this.transform.FindChild("BG/MissionNoneClear").gameObject;
		allBingoObj = this.transform.FindChild("BG/MissionNoneAllBingo").gameObject;

		// Identity local transform values, applied to every instantiated row so that each row
		// starts at the grid's origin before the grid repositions it.
		pos = new Vector3(0, 0, 0);
		sca = new Vector3(1, 1, 1);
		qi = Quaternion.identity;
	}

	/// <summary>
	/// Stops OnClickChange from re-entering while a switch is in progress.
	/// </summary>
	private bool isExec;
	/// <summary>
	/// When true, Start opens on the Extra type, and the change button cycles Extra, Cleared,
	/// Bingo, then back to Extra.
	/// </summary>
	private bool isExtra;
	private UIPanel uiScrollPanel;
	private UIScrollView uiScrollView;
	/// <summary>
	/// The grid currently shown; it is picked from dictGrid near the end of each SetViewList.
	/// </summary>
	private UIGrid uiScrollGrid;
	private UISprite uiSpriteChange;
	private UIButton uiButtonChange;
	/// <summary>
	/// The list type being shown. It decides both the change button's image and which grid
	/// SetViewList builds.
	/// </summary>
	private EventMissionData.MissionType changeMissionType;
	private GameObject chrObj;
	private GameObject noneClearObj;
	private GameObject allBingoObj;
	/// <summary>
	/// Maps each list type to its grid child. It is filled in Start, so SetViewList cannot run
	/// before Start.
	/// </summary>
	private Dictionary<EventMissionData.MissionType, UIGrid> dictGrid;
	/// <summary>
	/// Maps category id strings to raw category dictionaries. The grid builders skip any mission
	/// key that has no entry here. Start replaces the empty initial dictionary with the event's
	/// data.
	/// </summary>
	private Dictionary<string, object> dictMissionCategory = new Dictionary<string, object>();

	protected override void Start()
	{
		UILabel titleLbl = this.transform.FindChild("Title/Sub/Label").GetComponent<UILabel>();
		titleLbl.text = GameData.userData.eventMissionData.title;

		UILabel intervalLbl = this.transform.FindChild("BG/LabelInterval").GetComponent<UILabel>();
		// Both ends of the period are formatted with the localized M/d H:mm pattern.
		intervalLbl.text = L10n.Format("期間：{0} ～ {1}", GameData.userData.eventMissionData.start_at.ToString(L10n.Get("M/d H:mm")), GameData.userData.eventMissionData.end_at.ToString(L10n.Get("M/d H:mm")));

		UILabel bingoCountLbl = this.transform.FindChild("BG/LabelBingoCount").GetComponent<UILabel>();
		// When every category has reached bingo, the NGUI color tag [ffd800] is put first, so the
		// whole counter is drawn in that color. Otherwise the text starts empty. For example, 2
		// bingos out of 3 categories gives the localized prefix plus 2/3 in the default color.
		if (GameData.userData.eventMissionData.categoryCount == GameData.userData.eventMissionData.bingoCount) {
			bingoCountLbl.text = "[ffd800]";
		} else {
			bingoCountLbl.text = string.Empty;
		}
		bingoCountLbl.text += L10n.Get("ビンゴしたミッション ");
		bingoCountLbl.text += L10n.Format("{0}/{1}", GameData.userData.eventMissionData.bingoCount, GameData.userData.eventMissionData.categoryCount);
		
		dictGrid = new Dictionary<EventMissionData.MissionType, UIGrid> {
			{ EventMissionData.MissionType.NoClear, this.transform.FindChild("BG/ScrollView/GridNoClear").GetComponent<UIGrid>() },
			{ EventMissionData.MissionType.Cleared, this.transform.FindChild("BG/ScrollView/GridCleared").GetComponent<UIGrid>() },
			{ EventMissionData.MissionType.Bingo, this.transform.FindChild("BG/ScrollView/GridBingo").GetComponent<UIGrid>() }
		};

		this.dictMissionCategory = GameData.userData.eventMissionData.missionCategory;

		// The starting type decides which branch of OnClickChange's cycle applies on the first
		// press.
		if (this.isExtra) {
			this.changeMissionType = EventMissionData.MissionType.Extra;
		} else {
			this.changeMissionType = EventMissionData.MissionType.NoClear;
		}
		this.SetViewList();
		AudioUtil.PlaySingleVoice(AudioUtil.Words.SayMission);
	}

	/// <summary>
	/// Advances to the next list type, sets the button image named for the newly selected type, and
	/// rebuilds the view. In normal mode the cycle is NoClear to Cleared to Bingo and back to
	/// NoClear.
	/// </summary>
	public void OnClickChange (GameObject go)
	{
		if (this.isExec)
			return;
		// SetViewList runs synchronously, so the flag is cleared again before this method returns.
		// It only blocks a nested call made during that run.
		this.isExec = true;

		if (this.isExtra) {
			switch (this.changeMissionType) {
			case EventMissionData.MissionType.Cleared:
				this.changeMissionType = EventMissionData.MissionType.Bingo;
				this.uiSpriteChange.spriteName = "btn_bingo_jp";
				this.uiButtonChange.normalSprite = "btn_bingo_jp";
				break;
			case EventMissionData.MissionType.NoClear:
			case EventMissionData.MissionType.Bingo:
				this.changeMissionType = EventMissionData.MissionType.Extra;
				this.uiSpriteChange.spriteName = "btn_extra_jp";
				this.uiButtonChange.normalSprite = "btn_extra_jp";
				break;
			// Reached from Extra, so in extra mode an Extra press leads to Cleared.
			default:
				this.changeMissionType = EventMissionData.MissionType.Cleared;
				this.uiSpriteChange.spriteName = "btn_clear_jp";
				this.uiButtonChange.normalSprite = "btn_clear_jp";
				break;
			}
		} else {
			switch (this.changeMissionType) {
			case EventMissionData.MissionType.Cleared:
				this.changeMissionType = EventMissionData.MissionType.Bingo;
				this.uiSpriteChange.spriteName = "btn_bingo_jp";
				this.uiButtonChange.normalSprite = "btn_bingo_jp";
				break;
			case EventMissionData.MissionType.Bingo:
				this.changeMissionType = EventMissionData.MissionType.NoClear;
				this.uiSpriteChange.spriteName = "btn_notclear_jp";
				this.uiButtonChange.normalSprite = "btn_notclear_jp";
				break;
			// Covers NoClear and any other type, all of which lead to Cleared.
			default:
				this.changeMissionType = EventMissionData.MissionType.Cleared;
				this.uiSpriteChange.spriteName = "btn_clear_jp";
				this.uiButtonChange.normalSprite = "btn_clear_jp";
				break;
			}
		}
		this.SetViewList();

		this.isExec = false;
	}

	/// <summary>
	/// Builders run only once per type, because each one sets its own isMake flag after a
	/// successful build. Switching back to a type therefore reuses the rows already created, and
	/// only the grid visibility and the empty-state objects are reset here.
	/// </summary>
	private void SetViewList ()
	{
		// Keeps the rebuilt list invisible until Update has reset its scroll position.
		uiScrollPanel.alpha = 0;

		// The character is visible by default. ViewMissionNone hides it for the empty cleared and
		// bingo views.
		chrObj.SetActive(true);
		noneClearObj.SetActive(false);
		allBingoObj.SetActive(false);
		foreach (KeyValuePair<EventMissionData.MissionType, UIGrid> pair in this.dictGrid) {
			pair.Value.gameObject.SetActive(false);
		}

		Dictionary<string, object> missionData = null;
		switch (this.changeMissionType) {
		case EventMissionData.MissionType.Cleared:
			missionData = GameData.userData.eventMissionData.missionCleared;
			this.MakeGridCleared(missionData);
			break;
		case EventMissionData.MissionType.Bingo:
			missionData = GameData.userData.eventMissionData.missionBingo;
			this.MakeGridBingo(missionData);
			break;
		// Any type other than Cleared or Bingo reads the not-cleared data and builds the
		// not-cleared grid.
		default:
			missionData = GameData.userData.eventMissionData.missionNoClear;
			this.MakeGridNoClear(missionData);
			break;
		}

		this.uiScrollGrid = this.dictGrid[this.changeMissionType];
		// An empty grid means the builder returned early on null or empty data, or every key
		// lacked a category.
		// The bingo grid always keeps its prefab header, so only rows beyond it count.
		if (this.uiScrollGrid.transform.childCount <= (this.changeMissionType == EventMissionData.MissionType.Bingo ? 1 : 0)) {
			this.ViewMissionNone();
			return;
		}
		this.uiScrollGrid.gameObject.SetActive(true);

		// repositionNow asks UIGrid to lay out its children on its next update. Until then every
		// row sits at the zero position it was given when it was created.
		this.uiScrollGrid.repositionNow = true;

		// Passes the next step to Update, which waits for the grid layout before resetting the
		// scroll view.
		this.isResetPos = true;
	}

	/// <summary>
	/// Time gathered since isResetPos was set. It is reset to zero once the scroll view is reset.
	/// </summary>
	private float resetSec;
	private bool isResetPos;

	/// <summary>
	/// Waits at least 0.1 seconds of frame time after a rebuild, then snaps the scroll view to its
	/// start and makes the panel visible. At 60 frames per second this is roughly six or seven
	/// frames.
	/// </summary>
	protected override void Update ()
	{
		if (this.isResetPos) {
			this.resetSec += Time.deltaTime;
			if (this.resetSec < 0.1f)
				return;
			this.uiScrollView.ResetPosition();
			this.uiScrollPanel.alpha = 1;
			this.isResetPos = false;
			this.resetSec = 0;
		}
	}

	/// <summary>
	/// An empty not-cleared list shows the no-clear message and keeps the character. Any other
	/// empty list hides the character and shows the all-bingo image.
	/// </summary>
	private void ViewMissionNone ()
	{
		switch (this.changeMissionType) {
		case EventMissionData.MissionType.NoClear:
			this.noneClearObj.SetActive(true);
			break;
		default:
			this.chrObj.SetActive(false);
			this.allBingoObj.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Set only after a non-empty build, so the bingo grid is populated at most once.
	/// </summary>
	private bool isMakeBingo;
	/// <summary>
	/// Reuses the grid's existing BingoTop child as the first row and renames it to sort first. It
	/// then adds one row for each bingo entry whose key is a known category, plus the comp entry.
	/// Every row is drawn with the category character shown.
	/// </summary>
	private void MakeGridBingo (Dictionary<string, object> missionData)
	{
		if (this.isMakeBingo)
			return;
		// Returning before the flag is set means empty data is checked again on each later visit.
		if (missionData == null || missionData.Count == 0)
			return;

		UIGrid grid = this.dictGrid[EventMissionData.MissionType.Bingo];

		// Rows are named MissionList_ plus a counter that starts at 100000, so every name has the
		// same six-digit width. With alphabetical sorting the names fall in creation order:
		// BingoTop becomes MissionList_100000 and the next row becomes MissionList_100001.
		int index = 100000;
		GameObject topObj = grid.transform.FindChild("BingoTop").gameObject;
		topObj.name = string.Format("MissionList_{0}", index++);
		topObj.transform.parent = grid.transform;

		foreach (KeyValuePair<string, object> pair in missionData) {
			// A known category key gives a Bingo row, the key comp gives a Comp row, and any other
			// key is skipped without using an index.
			if (this.dictMissionCategory.ContainsKey(pair.Key)) {
				category = new EventMissionDataCategory.Bingo(this.dictMissionCategory[pair.Key] as Dictionary<string,object>);
				mission = new EventMissionDataList.Bingo(pair.Value as Dictionary<string,object>);
			} else if (pair.Key == "comp") {
				category = new EventMissionDataCategory.Comp();
				mission = new EventMissionDataList.Comp(pair.Value as Dictionary<string,object>);
			} else {
				continue;
			}
			this.MakeMissionList(mission, category, index++, grid, true);
		}

		this.isMakeBingo = true;
	}

	private bool isMakeCleared;
	/// <summary>
	/// For each key that names a known category, adds a category header row followed by one row per
	/// cleared mission. Because they share one counter, each header sorts just before its own
	/// missions.
	/// </summary>
	private void MakeGridCleared (Dictionary<string, object> missionData)
	{
		if (this.isMakeCleared)
			return;
		if (missionData == null || missionData.Count == 0)
			return;
		
		UIGrid grid = this.dictGrid[EventMissionData.MissionType.Cleared];
		
		int index = 100000;
		foreach (KeyValuePair<string, object> pair in missionData) {
			if (!this.dictMissionCategory.ContainsKey(pair.Key))
				continue;
			category = new EventMissionDataCategory.Status(this.dictMissionCategory[pair.Key] as Dictionary<string,object>);
			MakeMissionCategory(category, index++, grid);
			// Each value is itself a dictionary of missions. Only its values are read, in the
			// dictionary's enumeration order.
			Dictionary<string, object> missionList = pair.Value as Dictionary<string, object>;
			foreach (KeyValuePair<string, object> missionListData in missionList) {
				mission = new EventMissionDataList.Cleared(missionListData.Value as Dictionary<string, object>);
				MakeMissionList(mission, category, index++, grid);
			}
		}

		this.isMakeCleared = true;
	}
	
	private bool isMakeNoClear;
	/// <summary>
	/// Same shape as MakeGridCleared, but builds NoClear mission rows into the not-cleared grid.
	/// </summary>
	private void MakeGridNoClear (Dictionary<string, object> missionData)
	{
		if (this.isMakeNoClear)
			return;
		if (missionData == null || missionData.Count == 0)
			return;
		
		UIGrid grid = this.dictGrid[EventMissionData.MissionType.NoClear];
		
		int index = 100000;
		foreach (KeyValuePair<string, object> pair in missionData) {
			if (!this.dictMissionCategory.ContainsKey(pair.Key))
				continue;
			category = new EventMissionDataCategory.Status(this.dictMissionCategory[pair.Key] as Dictionary<string,object>);
			MakeMissionCategory(category, index++, grid);
			Dictionary<string, object> missionList = pair.Value as Dictionary<string, object>;
			foreach (KeyValuePair<string, object> missionListData in missionList) {
				mission = new EventMissionDataList.NoClear(missionListData.Value as Dictionary<string, object>);
				MakeMissionList(mission, category, index++, grid);
			}
		}

		this.isMakeNoClear = true;
	}

	/// <summary>
	/// Scratch fields shared by all builder loops. They hold the last row drawn, not the state of
	/// the current view.
	/// </summary>
	private EventMissionDataCategory.BaseCategory category;
	private EventMissionDataList.BaseData mission;
	private Vector3 pos, sca;
	private Quaternion qi;
	
	/// <summary>
	/// Setting the parent keeps the object's world position, so the local position, rotation and
	/// scale are reset afterwards. The name gives the row's sort order.
	/// </summary>
	private void MakeMissionCategory (EventMissionDataCategory.BaseCategory category, int index, UIGrid grid)
	{
		GameObject obj = GameObject.Instantiate(this.missionCategoryPrefab) as GameObject;
		obj.transform.parent = grid.transform;
		obj.transform.localPosition = this.pos;
		obj.transform.localRotation = this.qi;
		obj.transform.localScale = this.sca;
		obj.name = string.Format("MissionList_{0}", index);
		EventMissionCategoryList script = obj.GetComponent<EventMissionCategoryList>();
		script.Draw(category);
	}

	/// <summary>
	/// isViewCategoryChara is set before Draw so that Draw can use it. Only the bingo grid passes
	/// true.
	/// </summary>
	private void MakeMissionList (EventMissionDataList.BaseData mission, EventMissionDataCategory.BaseCategory category, int index, UIGrid grid, bool isViewChara = false)
	{
		GameObject obj = GameObject.Instantiate(this.missionListPrefab) as GameObject;
		obj.transform.parent = grid.transform;
		obj.transform.localPosition = this.pos;
		obj.transform.localRotation = this.qi;
		obj.transform.localScale = this.sca;
		obj.name = string.Format("MissionList_{0}", index);
		EventMissionList script = obj.GetComponent<EventMissionList>();
		script.isViewCategoryChara = isViewChara;
		script.Draw(mission, category);
	}
	
	/// <summary>
	/// Plays a random close voice line, then closes this dialog through DialogBase.
	/// </summary>
	public void OnClickClose (GameObject go)
	{		
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		this.Close(gameObject);
	}
}
