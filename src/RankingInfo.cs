/*
 * Fills a scrolling ranking list from the user data's ranking records and shows the player's
 * league badge, name and time left. Reload shows a maintenance state when there are no records,
 * otherwise it restarts the ViewListRanking coroutine. The first run after Reset destroys old
 * rows, builds one prefab row per record across frames, and reads the league and deadline from the
 * player's own record. Later runs only redraw the existing rows. Clicking another player's row
 * opens that player's detail dialog.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class RankingInfo : MonoBehaviour
{
    public GameObject prefabRanking = null;	// フレンド表示用

	/// <summary>
	/// Parent for the dialogs this component opens, found by the PanelMenu name.
	/// </summary>
	private GameObject			panelMain = null;

	private UIScrollView 		scrollView = null;
	private UIGrid	 			gridList = null;

	private bool				isInitialized		= false;
	/// <summary>
	/// False until a full build finishes. Reset clears it so the next load rebuilds every row.
	/// </summary>
	private bool				isInitializeView	= false;

	/// <summary>
	/// 初期化（一度だけ）
	/// </summary>
	private void Initialize ()
	{
		if (isInitialized) {
			return;
		}

		panelMain			= GameObject.Find ("PanelMenu") as GameObject;

		scrollView			= gameObject.transform.FindChild ("RankingList") .GetComponent <UIScrollView>();
		gridList			= gameObject.transform.FindChild ("RankingList/Grid") .GetComponent <UIGrid>();

		isInitialized		= true;
	}

	public void Reset ()
	{
		isInitializeView	= false;
	}

	/// <summary>
	/// ランキングリストを表示
	/// </summary>
	private IEnumerator ViewListRanking ()
	{
		Initialize ();

		// Hidden while rows are built or redrawn, and shown and repositioned at the end.
		gridList.gameObject.SetActive (false);

		transform.FindChild ("Maintenance").gameObject.SetActive (false);
		transform.FindChild ("MaintenanceMessage").gameObject.SetActive (false);

		int gridCnt = gridList.transform.childCount;

		if (!isInitializeView) {
			if (gridCnt > 0) {
				for (int i = 0; i < gridCnt; i++) {
					// Destroy takes effect at the end of the frame, so GetChild(i) still sees
					// every child during this loop.
					Destroy (gridList.transform.GetChild (i).gameObject);
				}
			}

			List<Dictionary<string, object>> listRanking = GameData.userData.GetRankingList (Api.Key.Ranking);
			var listCosplayBase = GameData.masterData.GetList ("cosplay_base");
            
			Vector3 pos = new Vector3 (0, 0, 0);
			Vector3 sca = new Vector3 (1f, 1f, 1f);
			Quaternion qi = Quaternion.identity;

			int viewSort = 0;
			
			// Defaults used when the player's own record is absent: league id 1 and no deadline
			// shown.
			string leagueId = "1";
			System.DateTime endAt = new System.DateTime(0);
            bool setDataTime = false;
            
            foreach (Dictionary<string, object> record in listRanking) {
                viewSort++;
                
                FriendDetail friendRecord = (FriendDetail)Util.ConvertDictionaryObjectToString (record);
                
                GameObject viewFriend = Instantiate (prefabRanking) as GameObject;
                viewFriend.transform.parent = gridList.transform;
                viewFriend.transform.localPosition = pos;
                viewFriend.transform.localRotation = qi;
                viewFriend.transform.localScale = sca;
                // The name is the 1-based record position plus 1000, e.g. the 12th record becomes
                // 1012_Friend.
                viewFriend.name = (viewSort + 1000).ToString () + "_Friend";

                RankingList friendList = viewFriend.transform.GetComponent <RankingList> ();
                // Finds the cosplay_base row whose card_id equals the record's equipped card id.
                // cb is null when no row matches.
                CosplayBase cb = (CosplayBase)listCosplayBase.Find (s => s["card_id"] == friendRecord.equip_card_id.ToString());
				friendList.Initialize (friendRecord, cb, true);
                friendList.Draw ();
                
                string playerId = record["player_id"].ToString();
                
                // Only the player's own record supplies the league and the deadline. The deadline
                // needs both start_at and end_at, though only end_at is parsed.
                if(playerId == GameData.userData.GetString(Api.Key.PlayerID))
                {
                	leagueId = record["league"].ToString();
                	
                	if(record.ContainsKey("start_at") && record.ContainsKey("end_at"))
                	{
						endAt = System.DateTime.Parse(record["end_at"].ToString());
						setDataTime = true;
                	}
                }
                
                // The player's own row gets no click handler.
                if(playerId != GameData.userData.GetString(Api.Key.PlayerID))
                {
                	UIEventListener.Get (viewFriend).onClick = OnClickFriendDetail;
                }
                
                // Builds one row per frame, so a long list is spread over many frames.
                yield return null;
            }


            var leagueBadge = this.transform.FindChild("Class").gameObject;
            var leagueName = this.transform.FindChild("Name").gameObject;
            var leagueDetail = this.transform.FindChild("ButtonDetail").gameObject;
            var interval = this.transform.FindChild("Interval").gameObject;

            var listLeagueBase = GameData.masterData.GetList("league_base");

			// The league id is compared as text against the id column of league_base.
			var league = (LeagueBase) listLeagueBase.Find(d => ((string) d ["id"]).ToString() == leagueId);

			if (league != null) {
				leagueBadge.GetComponent<UISprite> ().spriteName = league.IcoName;
				leagueName.GetComponent<UILabel> ().text = league.name;
			}

			if(setDataTime)
			{
				string leftTime = string.Empty;
				// An empty result selects the tallying message instead of a countdown.
				string tmpLastDayTimeText = Util.LastDayTimeText (endAt);
				if(tmpLastDayTimeText.Length > 0)
				{
					leftTime = L10n.Format("ランキング締切 あと{0}", tmpLastDayTimeText);
				}
				else
				{
					leftTime = L10n.Get("ランキング締切 集計中");
				}

				interval.GetComponent<UILabel> ().text = leftTime;
				interval.SetActive (true);
			}

			leagueBadge.SetActive (true);
			leagueName.SetActive (true);
			leagueDetail.SetActive (true);
			UIEventListener.Get(leagueDetail).onClick = Detail;

			// Set only after a full build, so a coroutine stopped mid-build rebuilds from scratch
			// on the next load.
			isInitializeView = true;

		} else {

			if (gridCnt > 0) {
				for (int i = 0; i < gridCnt; i++) {

					GameObject viewFriend = gridList.transform.GetChild (i).gameObject;
					// Later runs keep the existing rows and only redraw them.
					viewFriend.GetComponent <RankingList> ().Draw ();
				}
			}
		}

		gridList.gameObject.SetActive (true);
		scrollView.ResetPosition ();
		gridList.repositionNow = true;

		yield break;
	}

	public void Detail (GameObject go)
	{
		AudioUtil.PlaySingleVoice ("say_detail");

        DialogController.Open(panelMain, "Ranking/RankingReward");
	}

	/// <summary>
	/// メンテナンスモードかチェック
	/// </summary>
	private bool IsMainteMode ()
	{
		List<Dictionary <string, object>> listRanking = GameData.userData.GetRankingList (Api.Key.Ranking);

		// Null or empty ranking data is treated as maintenance.
		if (listRanking == null || listRanking.Count == 0) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// しばらくしてから・・・
	/// </summary>
	private void MainteMode ()
	{
		transform.FindChild ("Class").gameObject.SetActive (false);
		transform.FindChild ("Name").gameObject.SetActive (false);
		transform.FindChild ("ButtonDetail").gameObject.SetActive (false);
        transform.FindChild("Interval").gameObject.SetActive(false);

		WeekdayBonusInfo wdb = transform.FindChild ("WeekdayBonus").GetComponent <WeekdayBonusInfo> ();

		// The maintenance text stays hidden while the weekday bonus reports active.
		bool dispMainte = wdb.isBonus () ? false : true;

		transform.FindChild ("Maintenance").gameObject.SetActive (dispMainte);
		transform.FindChild ("MaintenanceMessage").gameObject.SetActive (dispMainte);
	}

	/// <summary>
	/// リロード
	/// </summary>
	public void Reload ()
	{
		Initialize ();

		gridList.gameObject.SetActive (false);

		if (IsMainteMode ()) {
			MainteMode ();
			return;
		}

		// Stopping by name before starting leaves one build running. StopCoroutine with a string
		// only stops coroutines that were started by name, as here.
		StopCoroutine ("ViewListRanking");
		StartCoroutine ("ViewListRanking");
	}

	/// <summary>
	/// フレンドリストのタッチを検知
	/// </summary>
	public void OnClickFriendDetail (GameObject go)
	{
		RankingList friendList = go.transform.GetComponent<RankingList> ();

		int playerId = friendList.GetPlayerId ();

		// Rows whose player id is 0 open nothing.
		if (playerId == 0) {
			return;
		}

		GameObject dialog = DialogController.Open (panelMain, "FriendList/FriendInfoDetail", false);
		// The detail component sits on the child named DialogBase.childName inside the opened
		// dialog. playerId is set on it before Search is called.
		FriendInfoDetail infoModal = dialog.transform.FindChild (DialogBase.childName).GetComponent<FriendInfoDetail> ();
		infoModal.playerId = playerId;
		infoModal.Search ();
	}
}
