/*
 * Confirmation dialog for taking over another player's data with a transfer code. Awake
 * instantiates friendListObj under BG/inner and wires OK and Close. SetInfo must be called
 * afterwards with user_info holding auth_code and user_id; it builds a Friend record for that user
 * and draws it as a friend card. Pressing OK runs TransferUser once. On success the stored
 * PlayerId is deleted and the Title scene loads; known API failures open a follow-up dialog and
 * close this one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DataMigrationResult : DialogBase
{
	public GameObject friendListObj;
	/// <summary>
	/// Set on the first OK press and never cleared, so further presses do nothing for the life of
	/// this dialog, even after an error.
	/// </summary>
	bool isMigra = false;
	private FriendList friendList;
	private string authCode;

	protected override void Awake ()
	{
		//テキストを取得
		var dataMigrationExplanationText = transform.FindChild ("BG/inner/Label1").GetComponent<UILabel> ();
		dataMigrationExplanationText.text = L10n.Get ("このデータをひきつぎますか？");

		//ボタンを取得
		var dataMigrationOKButton = transform.FindChild ("BG/Btn/BtnOK").gameObject;
		var dataMigrationCloseButton = transform.FindChild ("BG/Btn/BtnClose").gameObject;
		UIEventListener.Get (dataMigrationOKButton).onClick = OnClickMigration;
		UIEventListener.Get (dataMigrationCloseButton).onClick = Close;

		// friendListObj must be assigned before Awake runs, because the card is created here
		// rather than in SetInfo.
		GameObject go = (GameObject)Instantiate (friendListObj);
		var transForm = transform.FindChild ("BG/inner").gameObject.transform;
		go.transform.parent = transForm;
		go.transform.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);
		friendList = go.GetComponent<FriendList> ();

	}

	public void SetInfo (Dictionary<string, string> user_info)
	{

		authCode = user_info ["auth_code"];

		// レコード情報
		var record = new Dictionary<string, object> ();
		record ["send_open_at"] = "2015-06-26";

		var listCosplayBase = GameData.masterData.GetList ("cosplay_base");

		// Owner and friend ids are both the incoming user_id, so the card shows the account being
		// taken over.
		var friend = new Friend (new Dictionary<string, string> () {
			{ "id", "1" },
			{ "owner_user_id", user_info ["user_id"] },
			{ "friend_user_id", user_info ["user_id"] },
			{ "status", "0" },
			{ "send_open_at", "2015-06-26" },
			{ "created_at", "2015-06-26" },
			{ "updated_at", "2015-06-26" }
		});


		var friendDetail = new FriendDetail (user_info);

		friendList.record = record;
		friendList.listCosplayBase = listCosplayBase;
		friendList.friend = friend;

		friendList.friendDetail = friendDetail;
		friendList.Draw ();
	}

	public void OnClickMigration (GameObject go)
	{
		if (isMigra) {
			return;
		}

		isMigra = true;

		StartCoroutine ("TransferUser");
	}
	
	IEnumerator TransferUser ()
	{
		Dictionary<string, string> dataSet = new Dictionary<string, string> ();
		dataSet.Add ("auth_code", authCode);

		var request = RequestController.Create (Api.RequestApi.TransferUser, dataSet);
		// Disables the automatic API error dialog so the failure codes below can be handled here;
		// other request errors still use errorDialogParent.
		request.openErrorDialogApi = false;
		request.errorDialogParent = gameObject;

		yield return StartCoroutine (request.SendRequest ());

		if (request.error) {
			if (request.errorType == RequestError.Type.ApiFailed) {
				if (request.apiFailedCode == Api.FailedCode.AuthCodeNotFound) {
					// The follow-up dialog is opened on the transform three parents up rather than
					// on this dialog, which is closed right after.
					DialogController.Open (this.transform.parent.parent.parent.gameObject, "Option/DataMigration/DataMigrationFalse", false);
				} else if (request.apiFailedCode == Api.FailedCode.AuthCodeSamePlayer) {
					DialogController.Open (this.transform.parent.parent.parent.gameObject, "Option/DataMigration/DataMigrationError", false);
				}
				// Every ApiFailed error closes this dialog; codes other than the two above close
				// it without showing anything.
				Close (this.gameObject);
				yield break;
			}

			// Non-API errors show the generic error dialog and leave this dialog open, with
			// isMigra still true.
			request.OpenErrorDailog ();
		} else {
			// The local PlayerId key is removed before returning to Title.
			GamePlayerPrefs.Delete (GamePlayerPrefs.PlayerId);
			SceneLoader.LoadLevel ("Title", false);
		}
	}
}
