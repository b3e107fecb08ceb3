/*
 * Shows one player's profile dialog. Search fetches the player's details by ID, then the dialog
 * fills in stats, league, outfit and supporter models, and offers apply, remove or close buttons.
 * Awake caches the widgets and hides them, so nothing shows until a result arrives and
 * UpdateRenderer reveals it. The isTrigger flag blocks a second button press while an action runs,
 * and only the apply and remove coroutines clear it. When no player comes back, the dialog hands
 * the ID to a nickname search dialog and closes itself. Factory loads still pending are cancelled
 * when the object is disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendInfoDetail : DialogBase {	
	public int playerId;									// プレイヤーID
	public ClickReload clickReload;							// デリゲート
	public RequesetSendFunc requesetSendFunc;				// リクエスト送信デリゲート
	/// <summary>
	/// Stays null until a search returns a user entry, and UpdateRenderer treats null as not found.
	/// </summary>
	public Dictionary<string, object> record;				// 検索結果のプレイヤー情報
	public FriendDetail friendDetail;						// フレンドステータス構造体
	/// <summary>
	/// Count shown as the first number of the friend count label, set from the search response's
	/// friend_count.
	/// </summary>
	public int friendCout;									// フレンド登録者数
	private Transform bg;
	private AtlasNumber level;								// プレイヤーのレベル
	private UILabel nickname;								// プレイヤーの名前
	private UILabel friendNum;								// フレンドの人数
	private UILabel lastLogin;								// 最終ログイン
	private UILabel highScore;								// ハイスコア
	private GameObject league;								// 所属リーグ
	private UILabel leagueName;								// リーグ名前
	private UISprite leagueIcon;							// リーグアイコン
	private PlayerFactory playerFactory;					// プレイヤー生成クラス
	private SupporterFactory supporterFactory;				// サポーター生成クラス
	public GameObject playerObject { get; private set; }	// プレイヤーオブジェクト
	/// <summary>
	/// Holds the supporter models in layout order; slots fill asynchronously as each load finishes,
	/// so some may still be null.
	/// </summary>
	private GameObject[] supporterObjectList { get; set; }	// サポーターオブジェクト
	private GameObject buttonClose;							// とじる
	private GameObject buttonApply;							// フレンドを申請
	private GameObject buttonDelete;						// フレンドを解除
	/// <summary>
	/// Set by the first close, apply or remove press and checked by all three, so repeated taps
	/// start only one action.
	/// </summary>
	private bool isTrigger;
	
	protected override void Awake ()	{
		// initialization
		bg = transform.Find("BG");
		level = bg.Find("RankBG/LabelLevel").GetComponent<AtlasNumber>();
		nickname = bg.Find("Nickname").GetComponent<UILabel>();
		friendNum = bg.Find("FriendInfo").GetComponent<UILabel>();
		lastLogin = bg.Find("LastLogin").GetComponent<UILabel>();
		highScore = bg.Find("HighScore/HighPoint").GetComponent<UILabel>();
		league = bg.Find("League").gameObject;
		leagueName = bg.Find("ClassName").GetComponent<UILabel>();
		leagueIcon = bg.Find("Class").GetComponent<UISprite>();

		// menu controller
		GameObject menuController = GameObject.Find("MenuController");
		playerFactory = menuController.GetComponent<PlayerFactory>();
		supporterFactory = menuController.GetComponent<SupporterFactory>();
		
		// button
		buttonClose = bg.transform.Find("ButtonClose").gameObject;
		buttonApply = bg.transform.Find("ButtonApply").gameObject;
		buttonDelete = bg.transform.Find("ButtonDelete").gameObject;
		
		// invisible
		bg.gameObject.SetActive(false);
		level.gameObject.SetActive(false);
		nickname.gameObject.SetActive(false);
		friendNum.gameObject.SetActive(false);
		lastLogin.gameObject.SetActive(false);
		highScore.gameObject.SetActive(false);
		league.SetActive(false);
		leagueName.gameObject.SetActive(false);
		leagueIcon.gameObject.SetActive(false);
		buttonClose.SetActive(false);
		buttonApply.SetActive(false);
		buttonDelete.SetActive(false);
	}
	
	/// <summary>
	/// Cancels factory loads tied to the shown outfit and supporters, so a late callback does not
	/// attach a model. Returns at once when nothing was ever shown.
	/// </summary>
	private void OnDisable () {
		if (friendDetail == null) return;
		if (playerFactory != null) {
			playerFactory.Cancel(friendDetail.equip_card_id);
		}
		if (supporterFactory != null) {
			int supporterID = friendDetail.equip_character_id;
			// Looks up the supporter master row by character id; a missing row or id list ends the
			// cleanup early.
			Dictionary<string, string> result = GameData.masterData.GetList("supporter_base").Find(s => (int.Parse(s["character_id"]) == supporterID));
			if (result == null) return;
			SupporterBase SB = (SupporterBase)result;
			int[] supporterList = SB.SupporterIdList();
			if (supporterList == null) return;
			for (int i = 0; i < supporterList.Length; i++) {
				supporterFactory.Cancel(supporterList[i]);
			}
		}
	}

	/// <summary>
	/// Runs the reload delegate, hides the models and closes; a second call while isTrigger is set
	/// does nothing.
	/// </summary>
	public override void Close (GameObject go)
	{
		if (isTrigger) return;
		isTrigger = true;
		if (clickReload != null) clickReload();
		DisableCharactor();
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		base.Close(go);
	}
	
	public void Apply (GameObject go) {
		if (isTrigger) return;
		isTrigger = true;
		// Hides the models before the request starts; this dialog itself is closed later by
		// ExecutionApply.
		DisableCharactor();
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.FriendApply);
		StartCoroutine("ExecutionApply");
	}
	
	public void Delete (GameObject go) {
		if (isTrigger) return;
		isTrigger = true;
		AudioPlayer.PlaySE("Select");
		StartCoroutine("ExecutionDelete");
	}
	
	public void Search () {
		// Stopping first restarts the fetch, so only the latest search renders.
		StopCoroutine("ExecutionSearch");
		StartCoroutine("ExecutionSearch");
	}
	
	// 描画
	private void UpdateRenderer () {
		// A null record means the search found no player, which reroutes to the nickname search.
		if (record != null) {
			SetParameters();
			SetCosplay();
			SetSupporter();
			SetButton();
		} else {
			SetResultNotFound();
		}
	}
	
	// ステータス
	private void SetParameters () {
		friendDetail = (FriendDetail)Util.ConvertDictionaryObjectToString(record);
		// Shifts the number left for short levels: level 7 sits at x -25, level 42 at -12.5, and
		// level 100 or more keeps its current position.
		if (friendDetail.level < 10) {
			level.transform.localPosition = new Vector3(-25, 0, 0);
		} else if (friendDetail.level < 100) {
			level.transform.localPosition = new Vector3(-12.5f, 0, 0);
		}
		level.number = friendDetail.level;
		nickname.text = friendDetail.nickname;
		
		int maxNum = GameData.userData.GetFriendMax();
		// For example 12 friends with a maximum of 30 reads 12/30人.
		friendNum.text = L10n.Format("{0}/{1}人", friendCout, maxNum);
		
		lastLogin.text = Util.LastLoginText(friendDetail.last_login_date);
		highScore.text = string.Format("{0:#,0}", friendDetail.hi_point);

		level.gameObject.SetActive(true);
		nickname.gameObject.SetActive(true);
		friendNum.gameObject.SetActive(true);
		lastLogin.gameObject.SetActive(true);
		highScore.gameObject.SetActive(true);
		
		// League parts show only while the local user's league flag is on and the friend's league
		// id matches a league_base row; with no match they stay hidden.
		if (GameData.userData.GetBool(Api.Key.IsUserLeague)) {
			List<Dictionary<string,string>> leagues = GameData.masterData.GetList("league_base");
			LeagueBase LB = (LeagueBase)leagues.Find(d => d["id"].ToString() == friendDetail.league.ToString());
			if (LB != null) {
				leagueIcon.spriteName = LB.IcoName;
				leagueName.text = LB.name;
				league.SetActive(true);
				leagueIcon.gameObject.SetActive(true);
				leagueName.gameObject.SetActive(true);
			}
		} else {
			league.SetActive(false);
			leagueIcon.gameObject.SetActive(false);
			leagueName.gameObject.SetActive(false);
		}
		
		// The background is switched on last, after the fields are filled.
		bg.gameObject.SetActive(true);
	}
	
	// コスプレ装備
	private void SetCosplay () {
		// コスプレプレハブ読み込み
		int cosplayID = friendDetail.equip_card_id;
		// The callback runs once the outfit model is ready: it destroys the previous model, moves
		// the new one under bg with its sprite on layer 17, and records it as playerObject. Load
		// errors are ignored.
		playerFactory.CreateMenuAsync(cosplayID, delegate(	GameObject prefabs ) {
			Destroy(playerObject);
			prefabs.transform.Find("SpriteBase/Sprite").gameObject.layer = 17;	// レイヤー変更
            prefabs.transform.parent = bg;						// 親にセット
            prefabs.transform.localPosition = new Vector3(80, -120, 0);									// ポジション再設定
            prefabs.transform.localScale = new Vector3(27, 27, 0);										// スケール再設定
			playerObject = prefabs;
        }, delegate(string errorMessage){
        });
		
		// コスプレステータス
		CosplayBase cb = (CosplayBase)GameData.masterData.GetList("cosplay_base").Find(s => s["card_id"].ToInt() == cosplayID);
		// This local level shadows the field and holds the outfit's level label.
		UILabel level = bg.Find("LabelCharaLevel").GetComponent<UILabel>();
		UILabel charaName = bg.Find("LabelCharaName").GetComponent<UILabel>();
		UISprite rareBadge = bg.Find("RareBadge").GetComponent<UISprite>();
		level.text = L10n.Format("Lv.{0}", friendDetail.equip_card_lv);
		charaName.text = cb.name;
		// A rare value of 4 picks the sprite rare_4star.
		rareBadge.spriteName = string.Format("rare_{0}star", cb.rare);
	}
	
	// サポーター装備
	private void SetSupporter () {
		int supporterID = friendDetail.equip_character_id;
		
		// サポーター削除
		if (supporterObjectList != null) {
			for (int i = 0; i < supporterObjectList.Length; i++) {
				Destroy(supporterObjectList[i]);
				supporterObjectList[i] = null;
			}
		}
		
		// サポーターステータス
		UILabel level = bg.Find("LabelOtomoLevel").GetComponent<UILabel>();
		UILabel charaName = bg.Find("LabelOtomoName").GetComponent<UILabel>();
		// A zero or negative id means no supporter: the labels are blanked and no models are made.
		if (supporterID <= 0) {
			level.text = string.Empty;
			charaName.text = string.Empty;
			return;
		}
		SupporterBase SB = (SupporterBase)GameData.masterData.GetList("supporter_base").Find(s => s["character_id"].ToInt() == supporterID);
		int[] supporterList = SB.SupporterIdList();
		// The id list is reversed before layout, so its last id goes to the leftmost slot.
		System.Array.Reverse(supporterList);

		// Layout by count: one supporter sits at x -90; two at -100 and -30; three at -120, -65
		// and -10.
		int start = -90;
		int diff = 70;
		if (supporterList.Length > 1) {
			start = -100;
		}
		if (supporterList.Length > 2) {
			start = -120;
			diff = 55;
		}
		
		// サポーターから作成
		supporterObjectList = new GameObject[supporterList.Length];
		for (int i = 0; i < supporterList.Length; i++) {
			int supporterId = supporterList[i];
			int positionX = start + (diff * i);
			// Copying i gives each callback its own slot index instead of the loop variable's
			// final value.
			int index = i;
			supporterFactory.CreateMenuAsync( supporterId, delegate(GameObject prefabs ) {
	            prefabs.layer = 17;	// レイヤー変更
	            prefabs.transform.parent = bg;									// 親にセット
	            prefabs.transform.localScale = new Vector3(27, 27, 0);			// スケール再設定
				prefabs.transform.localPosition = new Vector3(positionX, -90, 0);	// ポジション再設定
				supporterObjectList[index] = prefabs;
	        }, delegate(string errorMessage) {
	        });
		}
		level.text = L10n.Format("Lv.{0}", friendDetail.equip_character_lv);
		charaName.text = SB.imgCharaNameAll;
	}
	
	// ボタン
	private void SetButton () {
		// A player already in the friend list gets the remove button, anyone else gets the apply
		// button; close is always shown.
		List<Dictionary<string, object>> friendList = GameData.userData.GetFriendList(Api.Key.Friend);
		Dictionary<string, object> result = friendList.Find(d => (d["player_id"].ToString() == playerId.ToString()));
		if (result != null) {
			buttonDelete.SetActive(true);
			UIEventListener.Get(buttonDelete).onClick = Delete;
		} else {
			buttonApply.SetActive(true);
			UIEventListener.Get(buttonApply).onClick = Apply;
		}
		buttonClose.SetActive(true);
		UIEventListener.Get(buttonClose).onClick = Close;
	}
	
	// 結果なし
	private void SetResultNotFound () {
		// Opens the search result dialog with the player id as its search text, then closes this
		// dialog through Close, which also runs the reload delegate.
		GameObject parent = GameObject.Find("PanelMenu");
		GameObject dialog = DialogController.Open(parent, "FriendList/FriendSearchResult");
		FriendSearchResult FSR = dialog.transform.Find(childName).GetComponent<FriendSearchResult>();
		FSR.inputValue = playerId.ToString();
		FSR.Search();
		Close(gameObject);
	}
	
	// キャラクターの無効化
	private void DisableCharactor () {
		// Models are only deactivated here; supporter references are dropped so SetSupporter will
		// not destroy them later.
		if (playerObject != null) {
			playerObject.SetActive(false);
		}
		if (supporterObjectList != null) {
			for (int i = 0; i < supporterObjectList.Length; i++) {
				if (supporterObjectList[i] != null) {
					supporterObjectList[i].SetActive(false);
					supporterObjectList[i] = null;
				}
			}
			supporterObjectList = null;
		}
	}
	
	// フレンド申請
	private IEnumerator ExecutionApply () {
		// Sends a friend request for this one user id.
		List<System.Object> userIDs = new List<System.Object>() {
			friendDetail.user_id,
		};
		Dictionary<string, System.Object> param = new Dictionary<string, System.Object>() {
			{ "user_ids", userIDs },
		};
		RequestController request = RequestController.Create(Api.RequestApi.FriendRequest, param);
		request.errorDialogParent = gameObject;
		yield return StartCoroutine(request.SendRequest());
		// Any request error sends the game back to the Title scene.
		if (request.error) {
			SceneLoader.LoadLevel("Title");
			yield break;
		}
		
		// 申請結果
		GameObject panel = GameObject.Find("PanelMenu");
		// The result dialog gets the delegates so that closing it can reload or close the search
		// list. When user_details is present, it carries the per-user codes the dialog reads.
		GameObject dailog = DialogController.Open(panel, "FriendList/Result");
		FriendResult FR = dailog.transform.Find(childName).GetComponent<FriendResult>();
		FR.ResultStatusKey = FriendResult.ResultStatus.Apply;
		FR.clickReload = clickReload;
		FR.requesetSendFunc = requesetSendFunc;
		if (request.apiResult.ContainsKey("user_details")) {
			FR.resultDetails = request.apiResult["user_details"] as List<System.Object>;
		}

		// Re-fetches friend info so the stored lists and the menu reflect the request before the
		// result dialog draws its count.
		request = RequestController.Create(Api.RequestApi.FriendInquiry);
		request.errorDialogParent = gameObject;
		yield return StartCoroutine(request.SendRequest());
		if (request.error) {
			SceneLoader.LoadLevel("Title");
			yield break;
		}
		GameData.userData.SetFriendInfo(request.apiResult);
		MenuController MC = GameObject.Find("MenuController").GetComponent<MenuController>();
		MC.FriendInfoReload(true);
		FR.Draw();
		isTrigger = false;
		// base.Close skips this class's Close, so the reload delegate and close voice do not run
		// here; the result dialog handles the reload when it closes.
		base.Close(gameObject);
		yield break;
	}
	
	// フレンド削除
	private IEnumerator ExecutionDelete () {
		List<System.Object> userIDs = new List<System.Object>() {
			friendDetail.user_id,
		};
		// The remove type asks the friend update API to drop the listed users.
		Dictionary<string, System.Object> param = new Dictionary<string, System.Object>() {
			{ "type", "remove" },
			{ "user_ids", userIDs },
		};
		RequestController request = RequestController.Create(Api.RequestApi.FriendUpdate, param);
		request.errorDialogParent = gameObject;
		yield return StartCoroutine(request.SendRequest());
		
		// ユーザー情報処理
		request = RequestController.Create(Api.RequestApi.FriendInquiry);
		request.errorDialogParent = gameObject;
		yield return StartCoroutine(request.SendRequest());
		if (request.error) {
			SceneLoader.LoadLevel("Title");
			yield break;
		}
		// Stores the refreshed friend lists and reloads the menu's friend info.
		GameData.userData.SetFriendInfo(request.apiResult);
		MenuController MC = GameObject.Find("MenuController").GetComponent<MenuController>();
		MC.FriendInfoReload(true);
		// isTrigger is cleared first, otherwise Close would return at once; Close then runs the
		// reload delegate and plays the close voice.
		isTrigger = false;
		Close(gameObject);
		yield break;
	}
	
	// 検索
	private IEnumerator ExecutionSearch () {
		// リクエスト送信
		Dictionary<string, string> dataSet = new Dictionary<string, string>() {
			{"player_id", playerId.ToString()},
		};
		RequestController req = RequestController.Create(Api.RequestApi.FriendDetail, dataSet);
		req.errorDialogParent = gameObject;
		// API failure dialogs are suppressed here; an ApiFailed error falls through to rendering,
		// while any other error ends quietly without drawing.
		req.openErrorDialogApi = false;
		yield return StartCoroutine(req.SendRequest());
		if (req.error) {
			if (req.errorType != RequestError.Type.ApiFailed) {
				yield break;
			}
		}
		// record is replaced only when the response has a non-null user, so on a failed lookup it
		// keeps its earlier value and, on a first search, UpdateRenderer takes the not-found path.
		if (req.apiResult.ContainsKey("user") && req.apiResult["user"] != null) {
			record = req.apiResult["user"] as Dictionary<string, object>;
			friendCout = ObjectExtensions.ToInt(req.apiResult["friend_count"]);
		}
		UpdateRenderer();
		yield break;
	}
}
