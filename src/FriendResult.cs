/*
 * Shows the outcome of a friend request or acceptance together with the player's current friend
 * count. The caller sets the status, the details list and the delegates, then calls Draw. Only the
 * first details entry picks the text: an owner-full or sender-full code gives a failure message,
 * and any other code gives the success one. Closing calls the request-sent delegate when a request
 * went out, and otherwise the reload delegate.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendResult : DialogBase {
	public enum ResultStatus	{
		Apply = 1,		// 申請済み
		Accept,			// 受諾済み
	}
	
	public ClickReload clickReload;								// デリゲート
	public RequesetSendFunc requesetSendFunc;					// リクエスト送信デリゲート
	public ResultStatus ResultStatusKey;						// 申請状態
	public List<System.Object> resultDetails = new List<System.Object>(); // 申請or受理結果
	/// <summary>
	/// Set only when an apply succeeds; Close uses it to pick requesetSendFunc over clickReload.
	/// </summary>
	private bool isRequestSend;								// リクエスト送信中

	public void Draw() {
		GameObject closebutton = gameObject.transform.FindChild("BG/ButtonClose").gameObject;
		UIEventListener.Get(closebutton).onClick = this.Close;
		UILabel resultLabel = gameObject.transform.FindChild("BG/LabelResultText").GetComponent<UILabel>();
		switch (ResultStatusKey) {
			case ResultStatus.Apply:
				if (resultDetails.Count > 0) {
					foreach (Dictionary<string,object> record in Util.ConvertListObjectToDictionary(resultDetails)) {
						// The detail value is parsed from text into an Api.FailedCode; the break
						// after the switch leaves the loop after the first entry.
						switch ((Api.FailedCode)int.Parse(record["detail"].ToString())) {
							case Api.FailedCode.OwnerFriendMax:
								resultLabel.text = L10n.Get("あなたのともだちが\n満員のため申請できませんでした");
								break;
							case Api.FailedCode.SenderFriendMax:
								resultLabel.text = L10n.Get("あいてのともだちが\n満員のため申請できませんでした");
								break;
							default:
								resultLabel.text = L10n.Get("ともだち申請しました！");
								isRequestSend = true;
								break;
						}
						break;
					}
				} else {
					resultLabel.text = L10n.Get("ともだち申請しました");
					isRequestSend = true;
				}
			break;
		case ResultStatus.Accept:
			// Like Apply this checks for an empty list; a null list also shows the success text.
			if (resultDetails != null && resultDetails.Count > 0) {
				foreach (Dictionary<string,object> record in Util.ConvertListObjectToDictionary(resultDetails)) {
					switch ((Api.FailedCode)int.Parse(record["detail"].ToString())) {
						case Api.FailedCode.OwnerFriendMax:
							resultLabel.text = L10n.Get("あなたのともだちが\n満員のため承認できませんでした");
							break;
						case Api.FailedCode.SenderFriendMax:
							resultLabel.text = L10n.Get("あいてのともだちが\n満員のため承認できませんでした");
							break;
						default:
							resultLabel.text = L10n.Get("ともだち承認しました！");
							break;
					}
					break;
				}
			} else {
				resultLabel.text = L10n.Get("ともだち承認しました");
			}
			break;
		}
		
		// フレンド数
		int maxNum = GameData.userData.GetFriendMax();
		// Reads the stored friend list, so it shows the count as last saved in userData.
		int curNum = GameData.userData.GetFriendList(Api.Key.Friend).Count;
		UILabel friendNum = gameObject.transform.FindChild("BG/Label2").GetComponent<UILabel>();
		friendNum.text = L10n.Format("げんざいのあなたのともだち {0}/{1}人", curNum, maxNum);
	}
	
	public override void Close (GameObject go) {
		// For a successful apply with the send delegate set, only requesetSendFunc(true) runs;
		// otherwise clickReload runs if set.
		if (requesetSendFunc != null && isRequestSend) {
			requesetSendFunc(isRequestSend);
		} else if (clickReload != null) {
			clickReload();
		}
		AudioPlayer.PlaySingleSE("Select");
        base.Close(go);
	}
}
