/*
 * Sends one present to a friend through the PresentSend API and records the result in user data.
 * Exec must run as a coroutine on a MonoBehaviour because it starts the request as a nested
 * coroutine. postSend gets true after a successful send and false after an API failure. It is not
 * called after a network error, which reloads the Menu scene instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SendBag : MonoBehaviour
{
	public SendBag()
	{
	}
	
	public IEnumerator Exec(Friend friend, FriendDetail friendDetail, System.Action<bool> postSend)
	{
		// サーバ通信: おくる api 更新情報を受け取る
		Dictionary<string, string> sendData = new Dictionary<string, string>();
		sendData["send_user_id"] = friend.friend_user_id.ToString();
		sendData["id"] = "1001";
		sendData["num"] = "1";
		
		GameObject panelMain = GameObject.Find("PanelMenu");
		RequestController req = RequestController.Create(Api.RequestApi.PresentSend, sendData);
		req.errorDialogParent = panelMain;
		// API failures are handled below rather than by the request's own error dialog.
		req.openErrorDialogApi = false;
		yield return StartCoroutine(req.SendRequest());
		if (req.error) {
			if (req.errorType == RequestError.Type.ApiFailed) {
				// api failed(自分で実装しています)
				Api.FailedCode code = (Api.FailedCode)int.Parse(req.errorCode);
				// When the recipient is no longer found, a notice is shown and the friend is
				// dropped from user data; other API failures open the common error dialog.
				if (code == Api.FailedCode.PresentSendUserNotFound) {
					GameObject gameDialog = DialogController.Open(panelMain, "Common", false);
					DialogCommon dialogComponent = gameDialog.transform.FindChild(DialogBase.childName).GetComponent<DialogCommon>();
					dialogComponent.Display(L10n.Get("ともだち解除されています"));
					// ユーザーデータ更新
					GameData.userData.RemoveFriendListValue(Api.Key.Friend, friend.convert2Dictionary(), Friend.primaryKey);
				} else {
					// 共通のエラー
					req.OpenErrorDailog();
				}
				if (postSend != null) {
					postSend(false);
				}
				yield break;
			} else {
				// network error
				SceneLoader.LoadLevel("Menu", false);
				yield break;
			}
		}
		
		// userdata
		Dictionary<string, object> record = new Dictionary<string, object>();
		Dictionary<string, object> friendRecord = friend.convert2Dictionary();
		Dictionary<string, object> friendDetailRecord = friendDetail.convert2Dictionary();
		// send_open_at
		foreach (KeyValuePair<string, object> pair in friendRecord) {
			if (record.ContainsKey(pair.Key)) {
				record[pair.Key] = pair.Value;
			} else {
				record.Add(pair.Key, pair.Value);
			}
		}
		// detail
		foreach (KeyValuePair<string, object> pair in friendDetailRecord) {
			// Detail fields overwrite friend fields with the same key, and send_open_at from the
			// API response overwrites both before the merged record is stored by id.
			if (record.ContainsKey(pair.Key)) {
				record[pair.Key] = pair.Value;
			} else {
				record.Add(pair.Key, pair.Value);
			}
		}
		record["send_open_at"] = req.apiResult["send_open_at"];
		GameData.userData.SetFriendListValue(Api.Key.Friend, record, "id");
		BargainStatus.UpdateBargainStatusFromApiResult(req.apiResult);
		
		// destroy object
		sendData = null;
		req.apiResult = null;
		
		if (postSend != null) {
			postSend(true);
		}
		yield break;
	}
}
