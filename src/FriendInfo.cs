/*
 * Builds and refreshes the friend screen's scroll list in one UIGrid: an event-bonus banner, the
 * player's own row, one row per friend and a search row. Reload runs Initialize to find the grid,
 * scroll view, menu panel and MenuController, then ViewListAll runs the four section coroutines in
 * that order while the grid is hidden. Rows are found again later by their game-object names, and
 * per-section flags decide whether a section is rebuilt or only refreshed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// フレンド情報
public class FriendInfo : MonoBehaviour
{
	
	/// <summary>
	/// Applied to every row after parenting: setting transform.parent keeps the world transform, so
	/// these put each row at the grid's origin with unit scale and no rotation.
	/// </summary>
	private Vector3 pos = new Vector3(0, 0, 0);
	private Vector3 sca = new Vector3(1, 1, 1);
	private Quaternion qi = Quaternion.identity;
	
	// 自分情報表示prefab
	public GameObject prefabUser;
	// フレンド情報表示prefab
	public GameObject prefabFriend;
	// 招待情報表示prefab
	public GameObject prefabInvite;
	// フレンド検索表示prefab
	public GameObject prefabSearch;
	
	private GameObject panelMain;
	
	private UIScrollView scrollView;
	private UIGrid gridList;
	private GameObject listUser;
	/// <summary>
	/// Guards OnSubmitFriendSearch against re-entry and is cleared before that method returns.
	/// </summary>
	private bool isDialogOpen = false;
	private bool isInitialized = false;
	/// <summary>
	/// While a flag is true its section is refreshed, not rebuilt. Reset clears the own, friend and
	/// search flags, and ViewListGalaxy clears the galaxy flag itself on each run.
	/// </summary>
	private bool isInitializeMine = false;
	private bool isInitializeFriend = false;
	private bool isInitializeSearch = false;
	private bool isInitializeGalaxy = false;
	
	private MenuController menu;
	
	/// <summary>
	/// cosplay_base master rows, looked up by card_id to draw equipped-card thumbnails here and in
	/// each friend row.
	/// </summary>
	private List<Dictionary<string, string>> listCosplayBase;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// master data
		listCosplayBase = GameData.masterData.GetList("cosplay_base");
	}
	
	/// <summary>
	/// Initialize this instance.
	/// </summary>
	private void Initialize()
	{
		// Reload calls this every time, so the lookups run only once; they need PanelMenu,
		// MenuController and a Grid child to exist.
		if (isInitialized) {
			return;
		}
		
		panelMain = GameObject.Find("PanelMenu");
		gridList = transform.FindChild("Grid").GetComponent<UIGrid>();
		scrollView = gameObject.GetComponent<UIScrollView>();
		GameObject controller = GameObject.Find("MenuController");
		menu = controller.GetComponent<MenuController>();

		isInitialized = true;
	}
	
	/// <summary>
	/// Views the list galaxy.
	/// </summary>
	/// <returns>The list galaxy.</returns>
	IEnumerator ViewListGalaxy()
	{
		// clear
		if (isInitializeGalaxy) {
			// Any existing 001_Galaxy banner is destroyed so the banner is rebuilt on each run.
			// Destroy is deferred to the end of the frame, so childCount and the indices stay
			// valid inside the loop.
			int cnt = gridList.transform.childCount;
			if (cnt > 0) {
				for (int i = 0; i < cnt; i++) {
					if (gridList.transform.GetChild(i).gameObject.name == "001_Galaxy") {
						Destroy(gridList.transform.GetChild(i).gameObject);
						break;
					}
				}
			}
			isInitializeGalaxy = false;
		}
		
		// 銀河のボーナスが開催中か
		if (menu.galaxyData == null || !menu.galaxyData.IsEventOpen()) {
			// With no galaxy data or a closed event there is no banner, and the flag stays false.
			yield break;
		}
		
		List<Dictionary<string, object>> friendList = GameData.userData.GetFriendList(Api.Key.Friend);
		if (friendList.Count == 0) {
			yield break;
		}
		GameObject viewGalaxy = Instantiate(Resources.Load("Prefabs/Dialog/EventUfo/UfoPtPlusFriend")) as GameObject;
		viewGalaxy.transform.parent = gridList.transform;
		viewGalaxy.transform.localPosition = pos;
		viewGalaxy.transform.localRotation = qi;
		viewGalaxy.transform.localScale = sca;
		viewGalaxy.name = "001_Galaxy";
		
		UILabel labelPlusPt = viewGalaxy.transform.FindChild("BG/LabelPlusPt").GetComponent<UILabel>();
		// The bonus shown is the per-friend points times the friend count, e.g. 50 points with 4
		// friends gives 200.
		labelPlusPt.text = L10n.Format("ともだちボーナス UFOpt +{0}pt!", menu.galaxyData.friendPlusPoint * friendList.Count);
		
		// display
		isInitializeGalaxy = true;
	}
	
	/// <summary>
	/// Views the list mine.
	/// </summary>
	/// <returns>The list mine.</returns>
	IEnumerator ViewListMine()
	{
		
		// The own row is recreated on the first run after Reset, or if its reference is lost,
		// after destroying any old 010_Mine row; the labels and thumbnail below refresh on every
		// run.
		if (!isInitializeMine || listUser == null) {
			// clear
			int cnt = gridList.transform.childCount;
			if (cnt > 0) {
				for (int i = 0; i < cnt; i++) {
					if (gridList.transform.GetChild(i).gameObject.name == "010_Mine") {
						Destroy(gridList.transform.GetChild(i).gameObject);
					}
				}
			}
			listUser = Instantiate(prefabUser) as GameObject;
			listUser.transform.parent = gridList.transform;
			listUser.transform.localPosition = pos;
			listUser.transform.localRotation = qi;
			listUser.transform.localScale = sca;
			listUser.name = "010_Mine";
			isInitializeMine = true;
		}

		
		// widget
		UILabel labelNickname = listUser.transform.FindChild("Nickname").GetComponent<UILabel>();
		// The high score is formatted with digit grouping, e.g. 1234567 as 1,234,567.
		UILabel labelHighPoint = listUser.transform.FindChild("HighPoint").GetComponent<UILabel>();
		
		// nickname
		labelNickname.text = GameData.userData.GetString(Api.Key.Nickname);
		
		// HighPoint
		labelHighPoint.text = string.Format("{0:#,0}", GameData.userData.GetLong(Api.Key.HiPoint));
		
		// equip card
		CosplayBase cosBase = (CosplayBase)listCosplayBase.Find(s => s["card_id"] == GameData.userData.GetString(Api.Key.EquipCardID));
		GameObject thumbnailCard = listUser.transform.FindChild("Thumbnail").gameObject;
		AtlasChangeCosplay.Draw(thumbnailCard, cosBase, AtlasChangeCosplay.TYPE.Icon);
		
		yield break;
	}
	
	/// <summary>
	/// Views the list friend.
	/// </summary>
	/// <returns>The list friend.</returns>
	IEnumerator ViewListFriend()
	{
		FriendList prefab;
		
		List<Dictionary<string, object>> friendList = GameData.userData.GetFriendList(Api.Key.Friend);
		
		// 1回目のみ生成
		if (!isInitializeFriend) {
			// clear
			int gridCnt = gridList.transform.childCount;
			if (gridCnt > 0) {
				for (int i = 0; i < gridCnt; i++) {
					// IndexOf > 0 matches names with a prefix before _Friend, such as 100_Friend,
					// so only friend rows are cleared.
					if (gridList.transform.GetChild(i).gameObject.name.IndexOf("_Friend") > 0) {
						Destroy(gridList.transform.GetChild(i).gameObject);
					}
				}
			}
			// Rows are named 100_Friend, 101_Friend and so on in list order; FriendList builds its
			// topic names from this name, so it is set before Draw.
			int viewSort = 100;
			foreach (Dictionary<string, object> record in friendList) {
				// フレンド情報
				Dictionary<string, string> friendRecord = Util.ConvertDictionaryObjectToString(record);
				GameObject viewFriend = Instantiate(prefabFriend) as GameObject;
				viewFriend.transform.parent = gridList.transform;
				viewFriend.transform.localPosition = pos;
				viewFriend.transform.localRotation = qi;
				viewFriend.transform.localScale = sca;
				viewFriend.name = string.Format("{0}_Friend", viewSort++);
				
				// display
				prefab = viewFriend.transform.GetComponent<FriendList>();
				prefab.panelMain = panelMain;
				prefab.record = record;
				prefab.listCosplayBase = listCosplayBase;
				prefab.friend = (Friend)friendRecord;
				prefab.friendDetail = (FriendDetail)friendRecord;
				prefab.Draw();
				// One row is built per frame, so a long list is spread over several frames while
				// the grid stays hidden.
				yield return null;
			}
			
			isInitializeFriend = true;
			
		} else {
			int gridCnt = gridList.transform.childCount;
			if (gridCnt > 0) {
				for (int i = 0; i < gridCnt; i++) {
					GameObject viewFriend = gridList.transform.GetChild(i).gameObject;
					if (viewFriend.name.IndexOf("_Friend") > 0) {
						prefab = viewFriend.GetComponent<FriendList>();
						// Existing rows are matched by parsing each record's id and comparing it
						// with the row's friend id. A match replaces record and friend and
						// redraws, which for an already drawn row only refreshes the bag button;
						// an unmatched row is destroyed. New friends get no row until Reset.
						Dictionary<string, object> record = friendList.Find((Dictionary<string, object> s) => { return int.Parse(s["id"].ToString()) == prefab.friend.id;});
						if (record != null) {
							// フレンド情報
							Dictionary<string, string> friendRecord = Util.ConvertDictionaryObjectToString(record);
							prefab.record = record;
							prefab.friend = (Friend)friendRecord;
							prefab.Draw();
						} else {
							// remove
							Destroy(gridList.transform.GetChild(i).gameObject);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Views the list search.
	/// </summary>
	/// <returns>The list search.</returns>
	IEnumerator ViewListSearch()
	{
		// The flag is set even when no row is made, so the bargain_id check runs again only after
		// Reset.
		if (!isInitializeSearch) {
			// clear
			int cnt = gridList.transform.childCount;
			if (cnt > 0) {
				for (int i = 0; i < cnt; i++) {
					if (gridList.transform.GetChild(i).gameObject.name == "992_Search") {
						Destroy(gridList.transform.GetChild(i).gameObject);
					}
				}
			}
			// 更新終了チェック
			if (GameData.userData.additionalStore.ContainsKey("bargain_id")) {
				GameObject viewSearch = Instantiate(prefabSearch) as GameObject;
				viewSearch.transform.parent = gridList.transform;
				viewSearch.transform.localPosition = pos;
				viewSearch.transform.localRotation = qi;
				viewSearch.transform.localScale = sca;
				viewSearch.name = "992_Search";
				
				// button
				GameObject objSearchButton = viewSearch.transform.FindChild("ButtonSearch").gameObject;
				UIEventListener.Get(objSearchButton).onClick = OnSubmitFriendSearch;
			}

			isInitializeSearch = true;
		}
		
		yield break;
	}
	
	/// <summary>
	/// Views the list all.
	/// </summary>
	/// <returns>The list all.</returns>
	IEnumerator ViewListAll()
	{
		// grid
		gridList.gameObject.SetActive(false);
		// 銀河
		StopCoroutine("ViewListGalaxy");
		// Each section is stopped by name, restarted and awaited, so the sections run strictly in
		// order; StopCoroutine by name only finds coroutines started with the string overload.
		yield return StartCoroutine("ViewListGalaxy");
		// 自分
		StopCoroutine("ViewListMine");
		yield return StartCoroutine("ViewListMine");
		// フレンド一覧
		StopCoroutine("ViewListFriend");
		yield return StartCoroutine("ViewListFriend");
		// フレンドUFOを捜せ
		StopCoroutine("ViewListSearch");
		yield return StartCoroutine("ViewListSearch");
		
		// The grid is shown once every section is built; then the scroll position is reset and the
		// grid is re-laid out on its next update.
		gridList.gameObject.SetActive(true);
		
		// 位置初期化
		scrollView.ResetPosition();
		
		// 整列
		gridList.repositionNow = true;
	}
	
	/// <summary>
	/// Reset this instance.
	/// </summary>
	public void Reset()
	{
		isInitializeMine = false;
		isInitializeFriend = false;
		isInitializeSearch = false;
	}
	
	/// <summary>
	/// ロード
	/// </summary>
	public void Reload()
	{
		// initialize
		Initialize();
		
		// 表示一覧
		StartCoroutine("ViewListAll");
	}
	
	/// <summary>
	/// 申請ボタン押下（フレンドを探せ）
	/// </summary>
	public void OnSubmitFriendSearch(GameObject go)
	{
		if (isDialogOpen) {
			return;
		}
		isDialogOpen = true;

		AudioPlayer.PlaySingleSE("Select");
		
		// 入力値
		GameObject objSearch = gridList.transform.FindChild("992_Search/InputSearch").gameObject;
		string input = Util.Trim(objSearch.GetComponent<UIInput>().value);
		
		int playerId;
		// Input that parses as an int, e.g. 12345, is taken as a player ID and opens that player's
		// detail dialog; any other text, e.g. a nickname, opens the search-result dialog with it.
		bool isNumeric = int.TryParse(input, out playerId);
		if (isNumeric) {
			AudioPlayer.PlaySE("Select");
			GameObject gameDialog = DialogController.Open(panelMain, "FriendList/FriendInfoDetail", true);
			FriendInfoDetail dialogComponent = gameDialog.transform.FindChild(DialogBase.childName).GetComponent<FriendInfoDetail>();
			dialogComponent.playerId = playerId;
			dialogComponent.Search();
		} else {
			GameObject gameDialog = DialogController.Open(panelMain, "FriendList/FriendSearchResult", true);
			FriendSearchResult dialogComponent = gameDialog.transform.FindChild(DialogBase.childName).GetComponent<FriendSearchResult>();
			dialogComponent.inputValue = input;
			dialogComponent.Search();
		}
		
		isDialogOpen = false;
	}
}
