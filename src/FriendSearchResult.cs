/*
 * Searches players by nickname and lists those who can still be sent a friend request, one prefab
 * row per player. Search sends the query, and the users in the response feed Draw, which skips
 * anyone already a friend or with a pending sent or received request. Each row gets Reload and
 * RequestSend as delegates, so a closing detail dialog rebuilds the list and a sent request closes
 * this dialog. With no rows left, it shows a not-found message and hides the scroll view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendSearchResult : DialogBase {
	public GameObject listFriendBase;			// フレンドロスター生成用プレハブ
	public string inputValue;					// 検索入力値
	
	private GameObject bg;
	private GameObject buttonClose;
	private GameObject scrollView;
	/// <summary>
	/// Limits the search result voice to the first draw that finds rows.
	/// </summary>
	private bool isFirstView;
	private List<Dictionary<string, object>> listUsers = new List<Dictionary<string, object>>();
	
	protected override void Awake () {
		bg = transform.FindChild("BG").gameObject;
		buttonClose = bg.transform.FindChild("ButtonClose").gameObject;
		scrollView = transform.FindChild("BG/ScrollView").gameObject;
		isFirstView = false;
	}
	
	private void Draw () {
		bool isFind = false;
		GameObject listFriendList = transform.FindChild("BG/ScrollView/GridList").gameObject;
		if (listUsers.Count > 0) {
			int num = 0;
			Vector3 position = new Vector3( 0, 0, 0 );
			Vector3 scale = new Vector3( 1f, 1f, 1f );
			Quaternion rotation = Quaternion.identity;
			List<Dictionary<string,string>> listCosplayBase = GameData.masterData.GetList("cosplay_base");
			List<Dictionary<string, object>> listFriend = GameData.userData.GetFriendList(Api.Key.Friend);
			List<Dictionary<string, object>> listSend = GameData.userData.GetFriendList(Api.Key.Send);
			List<Dictionary<string, object>> listReceive = GameData.userData.GetFriendList(Api.Key.Receive);
			foreach (Dictionary<string, object> record in listUsers) {
				// フレンド情報
				Dictionary<string, object> result = null;
				// Each user_id is checked against friend_user_id in the friend, sent and received
				// lists; a hit in any of them skips the row.
				result = listFriend.Find(d => (d["friend_user_id"].ToString() == record["user_id"].ToString()));
				if (result != null) continue;
				result = listSend.Find(d => (d["friend_user_id"].ToString() == record["user_id"].ToString()));
				if (result != null) continue;
				result = listReceive.Find(d => (d["friend_user_id"].ToString() == record["user_id"].ToString()));
				if (result != null) continue;

				
				// フレンドボード読み込みインスタンス生成
				GameObject prefab = (GameObject)Instantiate(listFriendBase);
				prefab.transform.parent = listFriendList.transform;
				prefab.transform.localPosition = position;
			    prefab.transform.localRotation = rotation;
			    prefab.transform.localScale = scale;
				FriendSearchList FSL = prefab.GetComponent<FriendSearchList>();
				FSL.record = record;
				FSL.listCosplayBase = listCosplayBase;
				FSL.friend = null;
				FSL.friendDetail = (FriendDetail)Util.ConvertDictionaryObjectToString(record);
				FSL.isFriend = false;
				FSL.clickReload = Reload;
				FSL.clickscrollView = ClickscrollView;
				// Detail dialogs open under the grandparent of this object.
				FSL.dialogParent = transform.parent.gameObject.transform.parent.gameObject;
				FSL.requesetSendFunc = RequestSend;
				FSL.Draw();
				num++;
			}
			// Asks the grid to lay out the new rows.
			listFriendList.transform.GetComponent<UIGrid>().repositionNow = true;
			
			// Only rows actually made count, so a result made up entirely of existing friends
			// still shows as not found.
			if (num > 0) isFind = true;
		}
		UIEventListener.Get(buttonClose).onClick = Close;
		if (!isFind) {
			AudioPlayer.PlaySE("Error");
			GameObject notFound = transform.Find("BG/NotFoundBG").gameObject;
			notFound.transform.Find("Label1").GetComponent<UILabel>().text = L10n.Get("ともだち申請できる相手がみつかりません\n\nともだちは、おなまえ(完全一致)\nまたはプレイヤーIDで\nさがすことができます");
			notFound.transform.Find("Label2").GetComponent<UILabel>().text = L10n.Get("あなたのプレイヤーID");	
			notFound.SetActive(true);
			scrollView.SetActive(false);
		} else {
			if (!isFirstView) {
				AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.FriendSearchResult);
				isFirstView = true;				
			}
			ClickscrollView(true);
		}
	}
	
	private void Close () {
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		Close(gameObject);
	}

	public void Reload () {
		GameObject listFriend = transform.Find("BG/ScrollView/GridList").gameObject;
		int num = listFriend.transform.childCount;
		if (num > 0) {
			for (int i = 0; i < num; i++) {
				// Destroy takes effect at the end of the frame, so the stored child count and the
				// indexes stay valid through this loop.
				Destroy(listFriend.transform.GetChild(i).gameObject);
			}
		}
		Draw();
	}
	
	public void RequestSend (bool flg) {
		// Called with true by the result dialog after a request was sent; false leaves this dialog
		// open.
		if (flg) base.Close(gameObject);
	}
	
	public void ClickscrollView (bool flg) {
		scrollView.SetActive(flg);
	}
	
	public override void Close (GameObject go) {
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		base.Close(go);
	}

	public void Search () {
		StartCoroutine("StatusSearch");
	}
	
	private IEnumerator StatusSearch () {
		Dictionary<string, string> dataSet = new Dictionary<string, string>();
		dataSet["type"] = "nickname";
		dataSet["param"] = inputValue;
		// Asks for at most 15 users.
		dataSet["limit"] = "15";
		RequestController req = RequestController.Create(Api.RequestApi.FriendSearch, dataSet);
		req.errorDialogParent = gameObject;
		yield return StartCoroutine(req.SendRequest());
		// Any error returns to the Title scene.
		if (req.error) {
			SceneLoader.LoadLevel("Title");
			yield break;
		}
		if (req.apiResult.ContainsKey( "users" )) {
			listUsers = Util.ConvertListObjectToDictionary(req.apiResult["users"] as List<System.Object>);
		}
		Draw();
		yield break;
	}
}
