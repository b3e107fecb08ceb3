/*
 * Shows a dialog that lists cosplay cards in tabs, one per rarity plus a recommended tab, filtered
 * by sort settings stored in GamePlayerPrefs. Awake loads the prefabs and master data, counts
 * cards per tab, builds the recommended list and maps each card's effects to skill categories.
 * Start places the box for the selected card and starts ViewCosplayList, which fills the grid for
 * the current tab. Tab clicks and closing the sort dialog go through Refresh, which redraws the
 * tab buttons and labels and runs the coroutine again. While isRefresh is true, the click handlers
 * and Update return early.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Cosplay : DialogBase
{
	/// <summary>
	/// Local position of the selected-cosplay box that Start creates under BG/CosplayBG.
	/// </summary>
	private Vector3 cosplayPrefabPosition = new Vector3 (0, 22f, 0);

	private GameObject cosplayPrefab;
	private GameObject cosplayPrefabRecommend;

	private GameObject uiScrollObject;
	private GameObject arrowPanel;
	private UIScrollView uiScrollView;

	private UISprite uiSpriteArrowLeft;
	private UISprite uiSpriteArrowRight;

	/// <summary>
	/// Tab buttons keyed by rarity 1 to 4, plus sortIndexRecommend for the recommended tab. Filled
	/// in SetSortButtonRare.
	/// </summary>
	private Dictionary<int, GameObject> sortRareList;

	private UISprite sortSkillSprite;
	private GameObject noneCosplay;

	/// <summary>
	/// 0 shows the equipped card in the selected box and 1 shows the mutate card. OnClickMutate
	/// toggles it.
	/// </summary>
	private int changeCosplay = 0;
	private UISprite uiSpriteCosplayBg;

	private GameObject bgCosplay;
	private GameObject bgMutate;

	/// <summary>
	/// Number of boxes that the last ViewCosplayList pass left active. Update uses it for the
	/// right-arrow limit and IsArrowPanal uses it for the arrow panel.
	/// </summary>
	private int enableCosplayCount = 0;

	private UILabel sortLabel1;
	private UILabel sortLabel3;
	private UILabel sortLabel4;

	private float nowPos;

	/// <summary>
	/// Holds every cosplay_base row in master-data order. The non-recommended tabs are filtered
	/// from this list.
	/// </summary>
	private List<CosplayBase> listCosplayBase = new List<CosplayBase> ();
	/// <summary>
	/// Base rows that match enabled recommend rows, in recommend order. Used as the contents of the
	/// recommended tab.
	/// </summary>
	private List<CosplayBase> listCosplayRecommend = new List<CosplayBase> ();
	/// <summary>
	/// Keyed "{card_id}_battle" or "{card_id}_alone". Each value is used as a set of effect
	/// category ids; every value stored in it is 1.
	/// </summary>
	private Dictionary<string, Dictionary<int, int>> dictCosplaySkillAll = new Dictionary<string, Dictionary<int, int>> ();
	
	// ソート用
	private Dictionary<int, GameObject> sortRareListOn = new Dictionary<int, GameObject> ();
	private Dictionary<int, GameObject> sortRareListOff = new Dictionary<int, GameObject> ();
	/// <summary>
	/// Starts true, so clicks and Update do nothing until the first ViewCosplayList run finishes.
	/// </summary>
	private bool isRefresh = true;
	/// <summary>
	/// Grid parent for each tab, keyed the same way as selectedRare.
	/// </summary>
	private Dictionary<int, GameObject> dictGrid = new Dictionary<int, GameObject> ();
	protected int sortSkillCategory;
	protected int sortSkillKind;
	protected bool sortIsHas;
	protected int selectedRare = 1;
	private GameObject SelectedCosplayObj = null;
	/// <summary>
	/// Key that makes the recommended tab behave like a rarity in cosplayCnt, sortRareList,
	/// dictGrid and selectedRare.
	/// </summary>
	private int sortIndexRecommend = 11;
	/// <summary>
	/// Awake appends each recommended card id to this prefix. For example, ids 5 and 8 give
	/// "recommed__5_8". A new set of recommended ids gives a new preference key, so Awake switches
	/// to the recommended tab once for each new set.
	/// </summary>
	private string selectedRecommendKey = "recommed_";

	// そろってますかのメモ
	private Dictionary<int, bool> dictCosplayBoxAll = new Dictionary<int, bool> ();

	protected override void Awake ()
	{

		cosplayPrefab = Resources.Load ("Prefabs/Dialog/Cosplay/CosplayBox")
			as GameObject;
		cosplayPrefabRecommend = Resources.Load ("Prefabs/Dialog/EventUfo/CosplayRecommend")
			as GameObject;

		var dictCosplayBase = GameData.masterData.GetList("cosplay_base");
		var dictCosplayEffect = GameData.masterData.GetList("cosplay_effect");
		var listEffectBase = GameData.masterData.GetList("effect_base");

		// ソート用のカウントを取る
		var cosplayCnt = new Dictionary<int, int> ();
		// Every base row is added, and cosplayCnt counts rows per rare. For example, three rows
		// with rare 2 give cosplayCnt[2] = 3.
		foreach (CosplayBase cosplayBase in dictCosplayBase) {
			listCosplayBase.Add (cosplayBase);
			if (! cosplayCnt.ContainsKey (cosplayBase.rare)) {
				cosplayCnt [cosplayBase.rare] = 0;
			}
			cosplayCnt [cosplayBase.rare]++;
		}

		var dictCosplayRecommends = GameData.masterData.GetList("cosplay_recommend");
		// A recommend row is skipped if it is disabled or if its cardId matches no base row. Find
		// takes the first matching base row.
		if (dictCosplayRecommends != null) {
			foreach (CosplayRecommend cosplayRecommend in dictCosplayRecommends) {
				if (! cosplayRecommend.IsEnable ()) {
					continue;
				}
				CosplayBase target = listCosplayBase.Find (delegate(CosplayBase d) {
					return d.card_id == cosplayRecommend.cardId;
				});
				if (target == null) {
					continue;
				}
				listCosplayRecommend.Add (target);
				selectedRecommendKey = string.Format ("{0}_{1}", selectedRecommendKey, cosplayRecommend.cardId);
			}
		}
		// The recommended count is stored under its own key so SetSortButtonRare can treat it like
		// a rarity. A count of zero hides that tab.
		cosplayCnt [sortIndexRecommend] = listCosplayRecommend.Count;

		var dictEffectBaseCategory1 = new Dictionary<int, List<int>>();
		List<EffectView> listEffectView = new List<EffectView> ();
		List<int> listCategoryId = null;
		// Each effect's category ids that are above battleCategoryIdOver are shifted down by that
		// amount, so battle and non-battle effects share one numbering. For example, with an
		// offset of 100, category 103 is stored as 3.
		int battleCategoryIdOver = EffectView.GetBattleCategoryIdOver ();
		foreach (EffectBase effectBase in listEffectBase) {
			listCategoryId = new List<int> ();
			listEffectView = effectBase.GetListEffectView ();
			foreach (EffectView effectView in listEffectView) {
				var addCategoryId = effectView.category_id;
				if (effectView.category_id > battleCategoryIdOver) {
					addCategoryId = effectView.category_id - battleCategoryIdOver;
				}
				listCategoryId.Add (addCategoryId);
			}
			dictEffectBaseCategory1 [(int)effectBase.effect_id] = listCategoryId;
		}
		string keyStr = string.Empty;
		var dictCosplaySkill1 = new Dictionary<int, int> ();
		// Effect rows with effect_id 0 are skipped. Any other effect_id that is not in effect_base
		// throws KeyNotFoundException at the lookup below.
		foreach (CosplayEffect cosplayEffect in dictCosplayEffect) {
			if (cosplayEffect.effect_id == 0) {
				continue;
			}
			if (cosplayEffect.isBattleEffect()) {
				keyStr = string.Format ("{0}_battle", cosplayEffect.card_id);
			} else {
				keyStr = string.Format ("{0}_alone", cosplayEffect.card_id);
			}
			// If the key already exists, its dictionary is reused, so several effect rows for the
			// same card and kind merge into one category set.
			if (dictCosplaySkillAll.ContainsKey (keyStr)) {
				dictCosplaySkill1 = dictCosplaySkillAll [keyStr];
			} else {
				dictCosplaySkill1 = new Dictionary<int, int> ();
			}
			foreach (int c in dictEffectBaseCategory1[cosplayEffect.effect_id]) {
				dictCosplaySkill1 [c] = 1;
			}
			dictCosplaySkillAll [keyStr] = dictCosplaySkill1;
		}
		
		// 識別用テキスト
		var labelNumber = transform.FindChild ("BG/Amount").GetComponent<UILabel> ();
		var labelAmount = transform.FindChild ("BG/Amount/Detail").GetComponent<UILabel> ();
		
		labelNumber.text = L10n.Get("所持コスプレ");
		// Shows the number of cards the user owns over the total number of base rows.
		labelAmount.text = string.Format ("{0}/{1}", GameData.userData.GetList(Api.Key.Card).Count, listCosplayBase.Count);
		
		
		// Order matters here. SetSortDefault loads the saved tab first. The recommended override
		// then replaces it once per new recommend key. SetSortButtonRare may then fall back to tab
		// 1 if the chosen tab is empty.
		SetMutateMode ();
		SetSortDefault ();
		if (! GamePlayerPrefs.KeyExists(selectedRecommendKey)) {
			selectedRare = sortIndexRecommend;
			GamePlayerPrefs.Save (selectedRecommendKey, "1");
		}
		SetButtonCommon ();
		SetSortButtonRare (cosplayCnt);
	}
	
	/// <summary>
	/// Reads the saved tab and creates any missing skill, kind or only-owned preference with its
	/// default. If a parse fails, the catch rewrites all four preferences to defaults, but the
	/// fields keep whatever values were assigned before the exception.
	/// </summary>
	protected virtual void SetSortDefault(){
		try {
			if (GamePlayerPrefs.KeyExists (GamePlayerPrefs.CosplaySortRare)) {
				selectedRare = int.Parse (GamePlayerPrefs.Get (GamePlayerPrefs.CosplaySortRare));
			}
			if (! GamePlayerPrefs.KeyExists (GamePlayerPrefs.SortCosplaySkill)) {
				GamePlayerPrefs.Save (GamePlayerPrefs.SortCosplaySkill, 0.ToString ());
			}
			sortSkillCategory = int.Parse (GamePlayerPrefs.Get (GamePlayerPrefs.SortCosplaySkill));

			if (! GamePlayerPrefs.KeyExists (GamePlayerPrefs.SortCosplayTab)) {
				GamePlayerPrefs.Save (GamePlayerPrefs.SortCosplayTab, 0.ToString ());
			}
			sortSkillKind = int.Parse (GamePlayerPrefs.Get (GamePlayerPrefs.SortCosplayTab));
			
			if (! GamePlayerPrefs.KeyExists (GamePlayerPrefs.SortCosplayOnlyHas)) {
				GamePlayerPrefs.Save (GamePlayerPrefs.SortCosplayOnlyHas, "false");
			}
			sortIsHas = bool.Parse (GamePlayerPrefs.Get (GamePlayerPrefs.SortCosplayOnlyHas));
		} catch {
			GamePlayerPrefs.Save (GamePlayerPrefs.CosplaySortRare, 1.ToString ());
			GamePlayerPrefs.Save (GamePlayerPrefs.SortCosplaySkill, 0.ToString ());
			GamePlayerPrefs.Save (GamePlayerPrefs.SortCosplayTab, 0.ToString ());
			GamePlayerPrefs.Save (GamePlayerPrefs.SortCosplayOnlyHas, "false");
		}
	}

	protected virtual void SetButtonCommon ()
	{
		// 閉じるボタン
		var buttonClose = base.gameObject.transform.FindChild ("BG/ButtonClose").gameObject;
		UIEventListener.Get (buttonClose).onClick = Close;

		var buttonGacha = base.gameObject.transform.FindChild ("BG/CosplayBG/ButtonGacha").gameObject;
		UIEventListener.Get (buttonGacha).onClick = Gacha;
		buttonGacha.SetActive (true);
	}
	
	/// <summary>
	/// On and Off backgrounds are looked up only for keys in cosplayCnt, and SetSortRare toggles
	/// only those. If the selected tab is missing or has no entries, it falls back to 1. Buttons
	/// whose count is zero or missing are hidden.
	/// </summary>
	private void SetSortButtonRare (Dictionary<int, int> cosplayCnt)
	{
		// レアの並び変えボタン
		sortRareList = new Dictionary<int, GameObject> ();
		sortRareList [1] = base.transform.FindChild ("BG/Sort/SortRareN").gameObject;
		sortRareList [2] = base.transform.FindChild ("BG/Sort/SortRareR").gameObject;
		sortRareList [3] = base.transform.FindChild ("BG/Sort/SortRareSR").gameObject;
		sortRareList [4] = base.transform.FindChild ("BG/Sort/SortRareSSR").gameObject;
		sortRareList [sortIndexRecommend] = base.transform.FindChild ("BG/Sort/SortRecommend").gameObject;

		foreach (KeyValuePair<int, int> cnt in cosplayCnt) {
			if (sortRareList.ContainsKey (cnt.Key)) {
				sortRareListOn [cnt.Key] = sortRareList [cnt.Key].transform.FindChild ("Background").gameObject;
				sortRareListOff [cnt.Key] = sortRareList [cnt.Key].transform.FindChild ("BackgroundOff").gameObject;
			}
		}
		if (! cosplayCnt.ContainsKey (selectedRare) || cosplayCnt [selectedRare] == 0) {
			selectedRare = 1;
		}
		SetSortRare ();
		
		foreach (KeyValuePair<int, GameObject> sortRare_ in sortRareList) {
			if (cosplayCnt.ContainsKey (sortRare_.Key) && cosplayCnt [sortRare_.Key] > 0) {
				sortRare_.Value.SetActive (true);
			} else{
				sortRare_.Value.SetActive (false);
			}
		}
		UIEventListener.Get (sortRareList [1]).onClick = OnClickSortRare1;
		UIEventListener.Get (sortRareList [2]).onClick = OnClickSortRare2;
		UIEventListener.Get (sortRareList [3]).onClick = OnClickSortRare3;
		UIEventListener.Get (sortRareList [4]).onClick = OnClickSortRare4;
		UIEventListener.Get (sortRareList [sortIndexRecommend]).onClick = OnClickSortRecommend;
	}
	
	/// <summary>
	/// Must run before SetScrollView, because that method calls SetSortSkillLabel, which writes to
	/// these labels.
	/// </summary>
	private void SetSortButtonSkill ()
	{
		var buttonSort = base.transform.FindChild ("BG/Sort/SortChange").gameObject;
		buttonSort.SetActive (true);
		UIEventListener.Get (buttonSort).onClick = OnClickSortChange;
				
		sortLabel1 = base.transform.FindChild ("BG/Sort/Box/Label1").GetComponent<UILabel> ();
		sortLabel3 = base.transform.FindChild ("BG/Sort/Box/Label3").GetComponent<UILabel> ();
		sortLabel4 = base.transform.FindChild ("BG/Sort/Box/Label4").GetComponent<UILabel> ();
	}
	
	/// <summary>
	/// Arrow sprites start fully transparent. ViewCosplayList reads dictGrid[selectedRare], so
	/// selectedRare must be one of the keys filled here.
	/// </summary>
	private void SetScrollView ()
	{
		// スクロールビュー
		this.uiScrollObject = transform.FindChild ("BG/ScrollView").gameObject;
		this.uiScrollView = this.uiScrollObject.GetComponent<UIScrollView> ();
		
		// スクロール用のボタン
		this.arrowPanel = transform.FindChild ("BG/ArrowPanel").gameObject;
		
		var noneCosplay = transform.FindChild("BG/NoneCosplay").gameObject;
		this.noneCosplay = noneCosplay;
		var arrowLeft = transform.FindChild("BG/ArrowPanel/ArrowLeft").gameObject;
		var arrowRight = transform.FindChild("BG/ArrowPanel/ArrowRight").gameObject;
		this.uiSpriteArrowLeft = arrowLeft.GetComponent<UISprite> ();
		this.uiSpriteArrowRight = arrowRight.GetComponent<UISprite> ();
		this.uiSpriteArrowLeft.alpha = 0;
		this.uiSpriteArrowRight.alpha = 0;
		
		this.dictGrid [1] = transform.FindChild ("BG/ScrollView/GridN").gameObject;
		this.dictGrid [2] = transform.FindChild ("BG/ScrollView/GridR").gameObject;
		this.dictGrid [3] = transform.FindChild ("BG/ScrollView/GridSR").gameObject;
		this.dictGrid [4] = transform.FindChild ("BG/ScrollView/GridSSR").gameObject;
		this.dictGrid [9] = transform.FindChild ("BG/ScrollView/GridSP").gameObject;
		this.dictGrid[sortIndexRecommend] = transform.FindChild ("BG/ScrollView/GridRecommend").gameObject;

		SetSortSkillLabel ();
	}

	protected virtual bool IsMutate(){
		return GameData.userData.isMutate ();
	}

	/// <summary>
	/// The switch button is hooked up and shown only when IsMutate is true. The equipped-card
	/// background is shown at first.
	/// </summary>
	private void SetMutateMode(){
		// ミューテート可能の時だけボタン生成
		if (IsMutate()) {
			var changeCosplayButton = base.transform.FindChild ("BG/CosplayBG/ButtonChange").gameObject;
			UIEventListener.Get (changeCosplayButton).onClick = this.OnClickMutate;
			changeCosplayButton.SetActive (true);
		}
		
		// 初期状態
		bgCosplay = base.transform.FindChild ("BG/CosplayBG/BGCosplay").gameObject;
		bgMutate = base.transform.FindChild ("BG/CosplayBG/BGMutate").gameObject;
		bgCosplay.SetActive(true);
		bgMutate.SetActive(false);
	}
	
	/// <summary>
	/// Runs after Awake, so the prefabs are already loaded. It creates the selected box, showing
	/// the equipped card, then sets up the sort labels and scroll view before starting the grid
	/// coroutine by name.
	/// </summary>
	protected override void Start () {
		GameObject parent = base.transform.FindChild("BG/CosplayBG").gameObject;
		GameObject obj = (GameObject)Instantiate(cosplayPrefab);
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = cosplayPrefabPosition;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = new Vector3(1, 1, 1);
		
		SelectedCosplayObj = obj;
		SetSelectedCosplay (GameData.userData.GetInt (Api.Key.EquipCardID));
		
		SetSortButtonSkill ();
		SetScrollView ();
		StartCoroutine ("ViewCosplayList");
	}
	
	/// <summary>
	/// Finds the base row whose card_id converts with ToInt to the given id. If no row matches, the
	/// box keeps its current contents.
	/// </summary>
	private void SetSelectedCosplay (int cosplayId__)
	{	
		var data = (CosplayBase)GameData.masterData.GetList ("cosplay_base")
			.Find (d => StringExtensions.ToInt (d ["card_id"]) == cosplayId__);
		if (data == null) {
			return;
		}
		ICosplayBox mc = SelectedCosplayObj.GetComponent <ICosplayBox>();
		mc.SetCosplayBase (data);
		mc.Draw ();
	}
	
	// Update is called once per frame
	override protected void Update ()
	{
		// While a refresh runs, the arrows are not updated.
		if (isRefresh) {
			return;
		}
		nowPos = uiScrollView.panel.clipOffset.x;
		// The left arrow is hidden when the clip offset is 3 or less.
		if (nowPos <= 3) {
			uiSpriteArrowLeft.alpha = 0;
		} else {
			uiSpriteArrowLeft.alpha = 1;
		}
		// The limit uses integer division. For example, 11 boxes give 11 / 2 − 3 = 2, so the limit
		// is 410. With 6 or 7 boxes the limit is 0, so the right arrow is hidden at any offset of
		// 0 or more.
		if (nowPos >= 205 * ((int)enableCosplayCount / 2 - 3)) {
			uiSpriteArrowRight.alpha = 0;
		} else {
			uiSpriteArrowRight.alpha = 1;
		}
	}
	
	/// <summary>
	/// Redraws the tab buttons, re-reads the sort preferences into the labels, then rebuilds the
	/// grid.
	/// </summary>
	private void Refresh ()
	{
		SetSortRare ();
		SetSortSkillLabel ();
		StartCoroutine ("ViewCosplayList");
	}
	
	/// <summary>
	/// Iterates the Off map. The On map was filled with the same keys at the same time.
	/// </summary>
	private void SetSortRare ()
	{
		foreach (KeyValuePair <int, GameObject> rarePair in sortRareListOff) {
			if (rarePair.Key == selectedRare) {
				sortRareListOn [rarePair.Key].SetActive (true);
				rarePair.Value.SetActive (false);
			} else {
				sortRareListOn [rarePair.Key].SetActive (false);
				rarePair.Value.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Opens the gacha dialog under PanelMenu, then closes this dialog.
	/// </summary>
	public void Gacha (GameObject go)
	{
		if (isRefresh) {
			return;
		}
		// ボイス再生
		AudioUtil.RandomPlaySingleVoice (AudioUtil.Words.GachaCall);
		
		GameObject parent = GameObject.Find ("PanelMenu");
		DialogController.Open (parent, "Gacha/Gacha", false);
		base.Close (go);
	}

	
	public override void Close (GameObject go)
	{
		if (isRefresh) {
			return;
		}
		AudioUtil.RandomPlaySingleVoice (AudioUtil.Words.Close);
		base.Close (go);
	}

	// コスプレを選んだとき
	public void OnClickSelectCosplay (GameObject go)
	{
		if (isRefresh) {
			return;
		}

		// The scroll view is hidden while the detail dialog is open. OnClickCloseCosplayDetail
		// shows it again.
		ViewScroll(false);
		OpenCosplayDetail (go.GetComponent<ICosplayBox> ().GetCosplayId ());
	}

	// コスプレを選んだとき
	protected virtual void OpenCosplayDetail(int cosplayId)
	{
		// The close callback is set before SetCosplayID. The detail always opens on the Alone tab.
		var cosplayDetailDialog = DialogController.Open (base.gameObject, "CosplayDetail", false);
		var cosplayDetail = cosplayDetailDialog.transform.FindChild (childName).GetComponent <CosplayDetail>();
		cosplayDetail.clickCloseCosplayDetail = 
			new ClickCloseCosplayDetail(OnClickCloseCosplayDetail);
		cosplayDetail.SetCosplayID (cosplayId, CosplayBoxEffect.Tab.Alone, false);
	}

	// コスプレ詳細を閉じたとき
	public void OnClickCloseCosplayDetail ()
	{
		// Shows the scroll view again, redraws the selected box from the current user data and
		// resets the backgrounds in the grid.
		ViewScroll(true);
		// 画像セット
		ChengeSelectCosplay();
	}


	// スクロール開放用
	public void OnClickViewScroll()
	{
		// Used as the sort dialog's close callback. It only shows the scroll view again, with no
		// refresh.
		ViewScroll (true);
	}
	
	// ソートの条件を変更したとき
	public void OnClickSortChange (GameObject go)
	{
		if (isRefresh) {
			return;
		}
		ViewScroll(false);

		OpenSortChange();
	}
	
	// ソートの条件を変更したとき
	protected virtual void OpenSortChange(){

		var sortDialog = DialogController.Open (gameObject, "SortChange", false);
		// The SortChange component is added at run time and then fetched. Its refresh callback
		// reaches Refresh through OnClickSortClose.
		sortDialog.transform.FindChild (childName).gameObject.AddComponent<SortChange> ();
		SortChange sortChange = sortDialog.transform.FindChild (childName).GetComponent <SortChange>();
		sortChange.delegateClickClose = new SortChange.DelegateClickClose(OnClickViewScroll);
		sortChange.delegateClickRefresh = new SortChange.DelegateClickRefresh(OnClickSortClose);
		sortChange.Draw (SortChange.SortType.Cosplay);
	}
	
	public void OnClickSortClose ()
	{
		Refresh ();
	}

	protected virtual void SetSortSkillParameter(){
		// Unlike SetSortDefault, there is no catch here. It depends on SetSortDefault having
		// created these preferences, and a malformed value throws.
		sortSkillCategory = int.Parse (GamePlayerPrefs.Get (GamePlayerPrefs.SortCosplaySkill));
		sortSkillKind = int.Parse (GamePlayerPrefs.Get (GamePlayerPrefs.SortCosplayTab));
		sortIsHas = bool.Parse (GamePlayerPrefs.Get (GamePlayerPrefs.SortCosplayOnlyHas));
	}

	private void SetSortSkillLabel ()
	{
		SetSortSkillParameter();
		
		// Kind 1 selects the battle label and any other value the solo label. This matches the
		// battle/alone key choice in ViewCosplayList.
		sortLabel1.text = (sortSkillKind == 1) ? L10n.Get ("みんなでラン") : L10n.Get ("ひとりでラン");
		sortLabel3.text = EffectView.GetCategoryName ((EffectView.Category)sortSkillCategory);
		sortLabel4.text = (sortIsHas) ? L10n.Get ("所持コスプレのみ表示") : L10n.Get ("全コスプレ表示");
	}
	

	
	public void OnClickSortRare1 (GameObject go)
	{
		SortRare (1);
	}
	
	public void OnClickSortRare2 (GameObject go)
	{
		SortRare (2);
	}
	
	public void OnClickSortRare3 (GameObject go)
	{
		SortRare (3);
	}
	
	public void OnClickSortRare4 (GameObject go)
	{
		SortRare (4);
	}

	public void OnClickSortRare9 (GameObject go)
	{
		SortRare (9);
	}

	public void OnClickSortRecommend (GameObject go)
	{
		SortRare (sortIndexRecommend);
	}
	
	private void SortRare (int rare)
	{
		// Ignored while refreshing or when the tab is already selected. Voices play for 1 to 4 and
		// 9; the recommended tab plays none. The choice is saved before the refresh.
		if (isRefresh) {
			return;
		}
		if (selectedRare == rare) {
			return;
		}
		
		selectedRare = rare;
		switch (rare) {
		case 9:
			AudioUtil.PlaySingleVoice (AudioUtil.Words.Special);
			break;
		case 4:
			AudioUtil.PlaySingleVoice (AudioUtil.Words.SSRare);
			break;
		case 3:
			AudioUtil.PlaySingleVoice (AudioUtil.Words.SRare);
			break;
		case 2:
			AudioUtil.PlaySingleVoice (AudioUtil.Words.Rare);
			break;
		case 1:
			AudioUtil.PlaySingleVoice (AudioUtil.Words.Normal);
			break;
		default:
			break;
		}
		SaveSortRare ();
		Refresh ();
	}

	// ソートの条件を保持する：Rare
	protected virtual void SaveSortRare(){
		GamePlayerPrefs.Save (GamePlayerPrefs.CosplaySortRare, selectedRare.ToString ());
	}
	
	// バーサーカーを変更する
	public void OnClickMutate (GameObject go)
	{
		// Does nothing unless mutation is allowed and no refresh is running.
		if (! IsMutate()) {
			return;
		}
		if (isRefresh) {
			return;
		}
		changeCosplay = changeCosplay == 1 ? 0 : 1;
		ChengeSelectCosplay ();
	}
	
	private void ChengeSelectCosplay ()
	{
		// The mutate card is shown only when changeCosplay is 1 and IsMutate is still true.
		// Otherwise the equipped card is shown.
		if (changeCosplay == 1 && IsMutate()) {
			bgCosplay.SetActive (false);
			bgMutate.SetActive (true);
			SetSelectedCosplay (GameData.userData.GetInt (Api.Key.MutateCardID));
		} else {
			bgMutate.SetActive (false);
			bgCosplay.SetActive (true);
			SetSelectedCosplay (GameData.userData.GetInt (Api.Key.EquipCardID));
		}
		
		// 表示されているもの全部に働きかける
		var parentObj = dictGrid [selectedRare];
		// Every child of the current tab's grid gets SetBackground, including inactive children.
		foreach (Transform child in parentObj.transform) {
			var cosplayBox = child.GetComponent<ICosplayBox> ();
			if (cosplayBox != null) {
				cosplayBox.SetBackground ();
			}
		}
	}

		
	// グリッドを生成して表示
	private IEnumerator ViewCosplayList ()
	{
		// The yields spread the work across frames. Boxes are created once per tab; later runs
		// only turn the existing children on and off.
		isRefresh = true;
		noneCosplay.SetActive (false);

		// 数をカウントする
		enableCosplayCount = 0;
		
		ViewScroll (false);
		ViewScrollAlpha (false);
		yield return null;
	

		// 表示しているメニュー以外を閉じる
		foreach (KeyValuePair <int, GameObject> gr in dictGrid) {
			gr.Value.SetActive (false);
		}

		// 表示させるメニューのオブジェクト
		GameObject parentObj = dictGrid [selectedRare];
		// 初期生成
		if (! dictCosplayBoxAll.ContainsKey (selectedRare)) {
			var pos = new Vector3(0f, 0f, 0f);
			var sca = new Vector3(1, 1, 1);
			var qi = Quaternion.identity;
			var listTmp = new List<CosplayBase>();
			GameObject prefabTmp;
			// The recommended tab uses its own prefab and list. Every other tab uses the base rows
			// whose rare equals selectedRare.
			if (selectedRare == sortIndexRecommend) {
				listTmp = listCosplayRecommend;
				prefabTmp = cosplayPrefabRecommend;
			} else {
				listTmp = listCosplayBase.FindAll (d => d.rare == selectedRare);
				prefabTmp = cosplayPrefab;
			}
			foreach (CosplayBase cosplayBase in listTmp) {
				GameObject prefab = (GameObject)Instantiate (prefabTmp);
				prefab.transform.parent = parentObj.transform;
				prefab.transform.localPosition = pos;
				prefab.transform.localRotation = qi;
				prefab.transform.localScale = sca;
				prefab.name = string.Format("Cosplay{0}", cosplayBase.card_id);
				ICosplayBox mc = prefab.GetComponent<ICosplayBox> ();
				mc.SetCosplayBase (cosplayBase);
				mc.Draw();
				UIEventListener.Get (prefab).onClick = this.OnClickSelectCosplay;
			}
			dictCosplayBoxAll [selectedRare] = true;
			yield return null;
		}

		string dictIndexKey = string.Empty;

		foreach (Transform child in parentObj.transform) {
			GameObject childObj = child.gameObject;
			// Each child is turned off first and turned back on only if it passes every filter
			// below.
			childObj.SetActive (false);
			var pBox = childObj.GetComponent<ICosplayBox> ();
			if (sortIsHas && ! pBox.IsHasSortView ()) {
				continue;
			}
			dictIndexKey = string.Format ("{0}_", pBox.GetCosplayId ());
			// For example, with kind 1 and category 3, card 42 is shown only if "42_battle" exists
			// and contains 3.
			if (sortSkillKind == 1) {
				dictIndexKey = string.Format ("{0}battle", dictIndexKey);
			} else {
				dictIndexKey = string.Format ("{0}alone", dictIndexKey);
			}
			// 効果内容が空(存在しないもの)はスキップ
			if (! dictCosplaySkillAll.ContainsKey (dictIndexKey)) {
				continue;
			}
			if (sortSkillCategory > 0 && ! dictCosplaySkillAll [dictIndexKey].ContainsKey (sortSkillCategory)) {
				continue;
			}
			
			pBox.SetBackground ();
			childObj.SetActive (true);
			enableCosplayCount ++;
			// Yields a frame after every second box that is turned on.
			if (enableCosplayCount % 2 == 0) {
				yield return null;
			}
		}
		yield return null;

		// 0件の時は黒塗りの箱を戻す
		if (enableCosplayCount == 0) {
			noneCosplay.SetActive (true);
		} else {
			ViewScroll (true);
			parentObj.GetComponent<UIGrid> ().repositionNow = true;
			parentObj.SetActive (true);
			yield return null;
			ViewScrollResetPosition ();
			yield return null;
			ViewScrollAlpha (true);
		}
		// Clearing the flag turns the click handlers and Update arrows back on.
		isRefresh = false;
		yield return null;
	}

	private bool IsArrowPanal(){
		// The arrow panel is used only when more than six boxes are shown.
		return enableCosplayCount > 6;
	}
	
	private void ViewScroll (bool isView)
	{
		uiScrollObject.SetActive (isView);
		// The arrow panel is active only when isView is true and IsArrowPanal holds.
		arrowPanel.SetActive (isView ? isView && IsArrowPanal() : isView);
	}
	
	private void ViewScrollResetPosition ()
	{
		uiScrollView.ResetPosition ();
	}
	
	private void ViewScrollAlpha (bool isView)
	{
		// Hides the scroll view and arrows by UIPanel alpha, without turning them off. The arrow
		// sprite alphas reset to 0 here are set again by Update once isRefresh is false.
		if (! isView) {
			uiSpriteArrowLeft.alpha = 0;
			uiSpriteArrowRight.alpha = 0;
		}
		uiScrollObject.GetComponent<UIPanel> ().alpha = isView ? 1 : 0;
		arrowPanel.GetComponent<UIPanel> ().alpha = isView ? 1 : 0;
	}
}
