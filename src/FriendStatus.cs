/*
 * Shows one pending friend request as a list row and handles its accept and reject buttons. The
 * owning list sets record, clickReload, clickscrollView and dialogParent, then calls Draw, which
 * converts the record, fills the labels and reports through drawSuccess whether the row could be
 * drawn. Rejecting sends a reject request, updates the locally stored received list and calls
 * clickReload. Accepting hides the scroll view and hands the same data to an Accept dialog.
 * pushExec keeps a second click from starting another action while one is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// フレンドリストアイテムクラス
/// </summary>
public class FriendStatus : MonoBehaviour
{
	/// <summary>
	/// 友たちのデータ
	/// </summary>
	public Dictionary<string, object> record;

	/// <summary>
	/// Key->Value 置き換えたもの
	/// </summary>
	public Dictionary<string, string> friendValue;

	/// <summary>
	/// 承認・拒否後のリロード
	/// </summary>
	public ClickReload clickReload;

	/// <summary>
	/// スクロールビューの表示切替
	/// </summary>
	public ClickscrollView clickscrollView;

	/// <summary>
	/// ・ダイヤルを表示する親
	/// </summary>
	public GameObject dialogParent;

	/// <summary>
	/// フレンド情報
	/// </summary>
	private Friend friend;

	/// <summary>
	/// フレンドの詳細情報
	/// </summary>
	private FriendDetail friendDetail;

	/// <summary>
	/// 友たちのコス画像
	/// </summary>
	private GameObject cosplayImage;
	
	/// <summary>
	/// 友たちのニックネーム
	/// </summary>
	private UILabel nickname;
	
	/// <summary>
	/// フレンドのログイン履歴
	/// </summary>
	private UILabel distance;

	/// <summary>
	/// ２重クリック防止
	/// </summary>
	private bool pushExec = false;
	
	/// <summary>
	/// 描画成功したかどうか
	/// </summary>
	public bool	drawSuccess;
	
	public void Draw()
	{
		// Friend and FriendDetail are both converted from this string dictionary, not from the raw
		// record.
		friendValue = Util.ConvertDictionaryObjectToString( record );
		friend = (Friend)friendValue;
		friendDetail = (FriendDetail)friendValue;

		GameObject buttonRefuse = gameObject.transform.FindChild("ButtonRefuse").gameObject;
        UIEventListener.Get(buttonRefuse).onClick = ClickRefuse;
		
		GameObject buttonRegist = gameObject.transform.FindChild("ButtonRegist").gameObject;
		UIEventListener.Get(buttonRegist).onClick = ClickRegist;

		SetStatus();
	}

	/// <summary>
	/// ・ステータスの描画
	/// </summary>
	void SetStatus()
	{
		// With no detail data the row stays undrawn and drawSuccess stays false, which the owning
		// list uses to destroy the row.
		if(null == friendDetail ) return;
		drawSuccess = true;

		cosplayImage = gameObject.transform.FindChild( "CosplayImage" ).gameObject;
		nickname     = gameObject.transform.FindChild( "Nickname" ).gameObject.GetComponent<UILabel>();
		distance    = gameObject.transform.FindChild( "WholeDistance" ).gameObject.GetComponent<UILabel>();

		AtlasChangeCosplay.Draw( cosplayImage, friendDetail.CosplayInfo, AtlasChangeCosplay.TYPE.Icon );
		nickname.text     = friendDetail.nickname;
		distance.text     = Util.LastLoginText(friendDetail.last_login_date);
		cosplayImage.SetActive(true);
		
	}

	/// <summary>
	/// ・拒否のクリック
	/// </summary>
	public void ClickRefuse(GameObject go )
	{
		if( pushExec ){
			return;
		} else {
			pushExec = true;
		}

		// The reject request runs as a coroutine, and pushExec stays set until that coroutine
		// clears it.
		StartCoroutine("StatusReject");
	}
	
	/// <summary>
	/// ・承認のクリック
	/// </summary>
	public void ClickRegist(GameObject go )
	{
		if( pushExec ){
			return;
		} else {
			pushExec = true;
			// Hides the owning list's scroll view while the accept dialog is open.
			clickscrollView( false );
		}

		GameObject result = DialogController.Open(dialogParent, "FriendList/Accept", false);
		Accept script = ( Accept )result.transform.FindChild(DialogBase.childName).GetComponent<Accept>();
		script.clickReload = clickReload;
		script.record		= record;
		script.friendValue	= friendValue;
		script.friend		= friend;
		script.friendDetail = friendDetail;
		script.Draw();
		
		// Cleared at once because the rest of the accept flow runs in the Accept dialog, which
		// gets clickReload so it can rebuild the list itself.
		pushExec = false;
	}

	/// <summary>
	/// ・フレンド拒否通信
	/// </summary>
	private IEnumerator StatusReject()
	{
		Dictionary<string, object> dataSet = new Dictionary<string, object>();
		dataSet["type"] = "reject";
		// The request carries a one-element list holding only this friend's user id.
		List<object> user_ids = new List<object>(){ friend.friend_user_id };
		dataSet["user_ids"] = user_ids;

		RequestController req = RequestController.Create(Api.RequestApi.FriendUpdate, dataSet);
		req.errorDialogParent = this.gameObject;
		yield return StartCoroutine( req.SendRequest() );

		// Runs once the request coroutine has finished. It updates the stored received list for
		// this record, keyed on id, and then clickReload rebuilds the rows from that list.
		GameData.userData.RemoveFriendListValue( Api.Key.Receive, record, "id");
		
		clickReload();
		pushExec = false;
		yield return 0;
	}

	
}
