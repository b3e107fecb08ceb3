/*
 * Shows a confirmation dialog for accepting a pending friend request and runs the acceptance when
 * OK is pressed. Draw wires the buttons and passes record, friend and friendDetail to the child
 * FriendList for display. Regist starts StatusRegist, which sends FriendUpdate and then
 * FriendInquiry, stores the friend info, opens a FriendResult dialog and closes this one. Regist
 * and Close share the isAcceptExec flag, so while the coroutine runs, neither a second request nor
 * a close can start.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class Accept : DialogBase {
	public ClickReload clickReload;
	public Dictionary<string, object> record;
	public Dictionary<string, string> friendValue;
	public Friend friend;
	public FriendDetail friendDetail;
	GameObject cosplayImage;
	UILabel nickname;
	UILabel distance;

	/// <summary>
	/// Set by Regist and cleared near the end of StatusRegist; while it is true, both Regist and
	/// Close return without doing anything.
	/// </summary>
	bool isAcceptExec = false;




	#region EVENT


/// <summary>
/// 描画処理
/// </summary>
	public void Draw() {
		GameObject closeButtonObj = transform.FindChild("BG/ButtonClose").gameObject;	
		GameObject okButtonObj = transform.FindChild("BG/ButtonOk").gameObject;
		GameObject friendListObj = transform.FindChild("BG/FriendList").gameObject;
		UIEventListener.Get(closeButtonObj).onClick = Close;
		UIEventListener.Get(okButtonObj).onClick = Regist;

		// The buttons are wired before this check, so the dialog can still be closed when there is
		// no detail to show.
		if(friendDetail == null) {
			return;
		}


		transform.FindChild("BG/Label1").GetComponent<UILabel>().text = L10n.Get("このユーザーとともだちになりますか？");
		transform.FindChild("BG/Label2").GetComponent<UILabel>().text = L10n.Get("ともだちにはバッグをおくれるゾ！");

		List<Dictionary<string, string>> aryMCosplayBase = GameData.masterData.GetList("cosplay_base");
		FriendList fl = friendListObj.GetComponent<FriendList>();
		if( Util.AnyNull( friendDetail, fl) ) {
			return;
		}
		fl.record = record;
		fl.listCosplayBase = aryMCosplayBase;
		fl.friend = friend;
		fl.friendDetail = friendDetail;

		fl.Draw();

		friendListObj.SetActive(true);
	}


	/// <summary>
	/// Farendリクエストを受け入れる
	/// </summary>
	/// <param name="go"></param>
	public void Regist(GameObject go) {

		if(isAcceptExec) {
			return;
		}

		isAcceptExec = true;
		StartCoroutine("StatusRegist");
	}
	
	/// <summary>
	/// ダイアログを閉じた時にフレンド申請とお知らせの表示更新
	/// </summary>
	/// <param name="go"></param>
	public override void Close(GameObject go) {
		if(isAcceptExec) {
			return;
		}

		// clickReload is invoked without a null check, so it must be assigned before the dialog is
		// closed.
		clickReload();
		base.Close(go);
	}


	#endregion



	#region RESULT

	/// <summary>
	/// フレンド通信
	/// </summary>
	/// <returns></returns>
	IEnumerator StatusRegist() {
		Dictionary<string, object> dataSet = new Dictionary<string, object>();
		dataSet["type"] = "permission";
		List<object> user_ids = new List<object>(){
			friend.friend_user_id
		};
		dataSet["user_ids"] = user_ids;



		/*** フレンド承諾 ***/
		RequestController req = RequestController.Create(Api.RequestApi.FriendUpdate, dataSet);
		req.errorDialogParent = gameObject;
		yield return StartCoroutine(req.SendRequest());

		// Any request error abandons the flow and loads the Title scene.
		if(req.error) {
			SceneLoader.LoadLevel("Title", false);
			yield break;
		}

		List<object> details = new List<object>();
		if( req.apiResult.ContainsKey("user_details") ) {
			details = req.apiResult["user_details"] as List<object>;
		}



		/*** リクエスト送信 ***/
		req = RequestController.Create(Api.RequestApi.FriendInquiry);
		req.errorDialogParent = gameObject;
		yield return StartCoroutine(req.SendRequest());

		if(req.error) {
			SceneLoader.LoadLevel("Title", false);
			yield break;
		}

		GameData.userData.SetFriendInfo( req.apiResult );


		/*** 受諾したかどうかの画面を表示 ***/
		GameObject dailog = DialogController.Open(gameObject.transform.parent.gameObject.transform.parent.gameObject, "FriendList/Result", false);

		FriendResult fr = dailog.transform.FindChild(DialogBase.childName).GetComponent<FriendResult>();
		fr.ResultStatusKey = FriendResult.ResultStatus.Accept;	// 申請を承諾する
		// details is null when user_details exists but is not a List<object>, because the as cast
		// yields null; resultDetails is then left unchanged.
		if( details != null ) {
			fr.resultDetails = details;
		}
		fr.clickReload = clickReload;
		fr.Draw();

		// お知らせの表示を更新する
		GameObject mcObj = GameObject.Find("MenuController");
		if( mcObj != null ) {
			MenuController mc = GameObject.Find("MenuController").GetComponent<MenuController>();
			mc.FriendInfoReload(true);
			mc.SetPresentFeed();
		}

		// ダイアログを開けられるように
		isAcceptExec = false;

		// base.Close is called directly, so this class's Close override and its clickReload call
		// are skipped; the reload delegate goes to the result dialog instead.
		base.Close( gameObject );
		yield return 0;
	}
	#endregion
}
