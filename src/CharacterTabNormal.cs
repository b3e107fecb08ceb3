/*
 * Builds one bingo-style category tab. Draw reads the category's missions from the user's event
 * mission data, creates a BingoMount tile for each one, counts cleared missions for the header,
 * instantiates one EventMissionList2 detail panel and shows the category reward. A tile click
 * comes back through OnClickBingoMount, which lights that tile, dims the rest and redraws the
 * shared panel. Awake must run, and category and missioinCharaYard must be assigned, before Draw.
 * Draw must run before any tile click, because it creates the panel that the click redraws.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterTabNormal : CharacterTabBase
{

	public GameObject missionListPrefab;
	public GameObject bingoMountPrefab;
	public GameObject missioinCharaYard = null;

	private List<EventMissionDataList.BaseData> listMission;
	private UIButton uiButton;
	private GameObject tabObj;
	private UISprite tab;
	private UISprite cha;
	private UISprite iconClear;
	private UILabel bingoCount;
	private GameObject tabCharaObj;
	private UISprite tabCharacter;
	private UIGrid uiGrid;
	private EventMissionList2 eventMissionList;

	/// <summary>
	/// Holds the tiles created by Draw, keyed by their 1-based bingo index; OnClickBingoMount walks
	/// it to find the clicked tile.
	/// </summary>
	private Dictionary<int, GameObject> missionTab = new Dictionary<int, GameObject>();
	public EventMissionDataCategory.BaseCategory category;

	//=========================================================
	//	初期化
	//=========================================================
	// Awake()
	void Awake()
	{
		tabObj = transform.FindChild("Tab").gameObject;
		tab = tabObj.GetComponent<UISprite>();
		cha = tabObj.transform.FindChild("Cha").GetComponent<UISprite>();
		iconClear = tabObj.transform.FindChild("IconClear").GetComponent<UISprite>();
		bingoCount = tabObj.transform.FindChild("LabelBingoCount").GetComponent<UILabel>();
		tabCharaObj = transform.FindChild("TabCharacter").gameObject;
		tabCharacter = tabCharaObj.GetComponent<UISprite>();
		uiGrid = tabCharaObj.transform.FindChild("MissionGrid").GetComponent<UIGrid>();
		uiButton = tabObj.transform.GetComponent<UIButton>();

		UIEventListener.Get(tabObj).onClick = OnClickCategory;
	}

	//=========================================================
	//	描画
	//=========================================================
	public override void Draw()
	{
		var isBingo = GameData.userData.eventMissionData.missionCategoryDataAll;
		// The mission list is looked up by the category id as an int, while ViewCategoryReward
		// looks up the reward by the id as a string.
		listMission = isBingo[category.category_id.ToInt()];

		tab.spriteName = string.Format("em_tab{0}",tabIndex);
		tabCharacter.spriteName = string.Format("em_tabbace{0}",tabIndex);

		// << ビンゴミッション >>
		int clearedCnt = 0; // クリアミッション数カウント
		int totalCnt = 0;   // ミッション総数カウント
		// Starts at 1 and advances only for non-null entries, so tile numbers stay consecutive
		// when the list has gaps; for example, [a, null, b] gives tiles 1 and 2.
		int bngoIndex = 1;
		
		// ミッションイメージプレート描画用のTransform
		Vector3 pos = new Vector3(0, 0, 0);
		Vector3 scale = new Vector3(1, 1, 1);
		Quaternion rotation = Quaternion.identity;

		// 生成に必要
		foreach (EventMissionDataList.BaseData data in listMission)
		{
			// 空の要素は飛ばす
			if( data == null)
			{
				continue;
			}
			// 動的生成
			var newMissionMount = GameObject.Instantiate(bingoMountPrefab) as GameObject;
			newMissionMount.transform.parent = uiGrid.transform;
			newMissionMount.transform.localPosition = pos;
			newMissionMount.transform.localRotation = rotation;
			newMissionMount.transform.localScale = scale;
			newMissionMount.name = string.Format("BingoMount_{0}", bngoIndex);

			BingoMount newMissionMountScript = newMissionMount.GetComponent<BingoMount>();
			newMissionMountScript.bingoIndex = bngoIndex;
			newMissionMountScript.bingoInfo = data;
			newMissionMountScript.onClickBingoMount = OnClickBingoMount;

			// 描画
			newMissionMountScript.Draw();

			missionTab[bngoIndex] = newMissionMount;
			bngoIndex++;

			// ビンゴミッション内のクリア数カウント
			if (data.IsCleared())
			{
				clearedCnt++;
			}
			totalCnt++;
		}

		// 整列
		uiGrid.repositionNow = true;

		// カテゴリーキャラクター
		cha.atlas = missioinCharaYard.GetComponent<MissionCharacterYard>().GetCharaAtlas(category.CharaAtlasIndex());
		cha.spriteName = category.CharaSpriteName();

		// クリアアイコン
		if (totalCnt == clearedCnt)
		{
			iconClear.spriteName = "icon_complete";
			bingoCount.alignment = NGUIText.Alignment.Center;

			bingoCount.text = L10n.Get("[ffcc33]ビンゴ！");
		}
		else
		{
			iconClear.spriteName = "icon_notcomplete";

			string textTmp = "{0}/{1}";
			// Being one mission short uses the localized reach format; for example, 8 of 9 cleared
			// is formatted with "8/9". Otherwise the text is plain "cleared/total".
			if(clearedCnt == totalCnt - 1)
			{
				textTmp = L10n.Get("[ffcc33]{0}/{1} リーチ");
			}
			bingoCount.text = string.Format(textTmp, clearedCnt, totalCnt);
		}
		
		// 描画必要なキャラ&ボタン
		cha.gameObject.SetActive(true);
		iconClear.gameObject.SetActive(true);

		// << レワード描画 >>
		// ミッションリストのプレハブ
		var newListMissionPrefab = GameObject.Instantiate(missionListPrefab) as GameObject;
		newListMissionPrefab.transform.parent = tabCharaObj.transform;
		newListMissionPrefab.transform.localPosition = pos;
		newListMissionPrefab.transform.localRotation = rotation;
		newListMissionPrefab.transform.localScale = scale;

		// 初期座標調整
		newListMissionPrefab.transform.localPosition = new Vector3( 0.0f, 33, 0.0f );

		eventMissionList = newListMissionPrefab.GetComponent<EventMissionList2>();

		// タイトル文字描画
		UILabel title = newListMissionPrefab.transform.FindChild("EventMissionCategory2/LabelTitle").GetComponent<UILabel>();
		title.text = category.category_name;

		//-------------------------------------
		// ビンゴ達成報酬描画
		ViewCategoryReward();

		// << 描画位置 >>
		SetTabTransform(tabObj);
		
	}

	//=========================================================
	//	ボタンの状態
	//=========================================================
	protected override void SetClickTab(bool isActive)
	{
		// Active means this tab is the selected one: its button is disabled so it cannot be
		// clicked again, and its mission area is shown. Inactive hides the area and re-enables the
		// button.
		if( isActive )
		{
			uiButton.enabled = false;
			tabCharaObj.SetActive(true);
		}
		else
		{
			uiButton.enabled = true;
			tabCharaObj.SetActive(false);
		}
	}

	//=========================================================
	//	ビンゴタブクリック
	//=========================================================
	public override void OnClickBingoMount( int bingoIndex )
	{
		// Every tile is visited, so the clicked tile is turned on and all the others are turned
		// off. Only the matching tile redraws the panel, after setting the panel's tabIndex and
		// bingoIndex, from which its sheet and number sprites are built.
		foreach (KeyValuePair<int, GameObject> entry in missionTab)
		{
			// ビンゴタブのボタンをオンにして表示を切り替える
			BingoMount bingoMount = entry.Value.GetComponent<BingoMount>();
			if (bingoMount.bingoIndex == bingoIndex)
			{
				bingoMount.IsButtonActive( true );

				eventMissionList.tabIndex = tabIndex;
				eventMissionList.bingoIndex = bingoIndex;

				eventMissionList.Draw(bingoMount.bingoInfo,category);
			}
			else
			{
				bingoMount.IsButtonActive( false );
			}
		}
	}

	// レワードの種類による分け
	private void ViewCategoryReward()
	{
		var bingo = GameData.userData.eventMissionData.missionBingo;
		
		// The reward block is shown only when the bingo data has an entry for this category;
		// otherwise it is left as it is in the prefab.
		if (bingo.ContainsKey (category.category_id.ToString()))
		{
			GameObject reward = tabCharaObj.transform.FindChild ("Reward").gameObject;
			GameObject rewardImg = reward.transform.Find ("RewardImg").gameObject;
			UILabel rewardNum = reward.transform.Find ("RewardNum").GetComponent<UILabel>();

			var data = bingo [category.category_id.ToString()] as Dictionary<string, object>;

			EventMissionDataList.BaseData missionBingo = new EventMissionDataList.Bingo (data);

			RewardView reward2 = new RewardView (missionBingo.item_id, missionBingo.kind, missionBingo.item_num);
			reward2.SetImage (rewardImg, RewardView.ImageType.Icon);
			reward2.SetRewardNum (rewardNum);

			// 受け取り済み
			if (missionBingo.IsCleared ()) 
			{
				reward.transform.FindChild("RewardGet").gameObject.SetActive(true);
			}

			reward.SetActive (true);
		}
	}
}
