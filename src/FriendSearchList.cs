/*
 * Fills one row of the friend search list with a player's name, last login, outfit icon and high
 * score, and opens that player's detail dialog on tap. The owner sets the public fields before
 * calling Draw.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendSearchList : MonoBehaviour {
	public Dictionary<string, object> record;	// 検索結果のプレイヤー情報
	public List<Dictionary<string,string>> listCosplayBase;
	public Friend friend;
	public FriendDetail friendDetail;			// フレンドステータス構造体
	public bool isFriend;
	public GameObject dialogParent;				// ダイアログ親デリゲート
	public ClickReload clickReload;				// デリゲート
	public RequesetSendFunc requesetSendFunc;	// リクエスト送信デリゲート
	public ClickscrollView clickscrollView;
	private CosplayBase friendCb;				// コスプレマスター
	private UILabel friendNickname;				// なまえ
	private UILabel friendLastLogin;			// 最終ログイン
	private GameObject friendThumbnail;			// コスプレアイコン
	private GameObject friendSendBag;			// 運営からの贈り物BG
	private UISprite friendSendBagBG;
	private GameObject friendRankBG;			// リーグ背景
	private GameObject friendRank;				// リーグアイコン
	private UILabel friendHighScore;			// 最高得点
	
	public void Draw () {
		friendNickname = gameObject.transform.FindChild("Nickname").GetComponent<UILabel>();
		friendLastLogin = gameObject.transform.FindChild("LastLogin").GetComponent<UILabel>();
		friendThumbnail = gameObject.transform.FindChild("Thumbnail").gameObject;
		
		// Matches the outfit by comparing the card_id text with the equipped card id as a string.
		friendCb = (CosplayBase)listCosplayBase.Find(s => s["card_id"] == friendDetail.equip_card_id.ToString());

		friendNickname.text = friendDetail.nickname;
		friendLastLogin.text = Util.LastLoginText(friendDetail.last_login_date);
		AtlasChangeCosplay.Draw(friendThumbnail, friendCb, AtlasChangeCosplay.TYPE.Icon);
		friendHighScore = gameObject.transform.FindChild("HighPoint").GetComponent<UILabel>();
		// The #,0 format groups thousands, so 1234567 shows as 1,234,567.
		friendHighScore.text = string.Format("{0:#,0}", friendDetail.hi_point);
		GameObject buttonRegist = transform.FindChild("ButtonRegist").gameObject;
		UIEventListener.Get(buttonRegist).onClick = this.OnClickDetail;
	}
	
	public void OnClickDetail (GameObject go) {
		// Hides the search scroll view while the detail dialog is open; the delegates passed below
		// let that dialog reload or close the list afterwards.
		if (clickscrollView != null) clickscrollView(false);
		AudioPlayer.PlaySE("Select");
		GameObject dialog = DialogController.Open(dialogParent, "FriendList/FriendInfoDetail");
		FriendInfoDetail FID = dialog.transform.FindChild(DialogBase.childName).GetComponent<FriendInfoDetail>();
		FID.playerId = friendDetail.player_id;
		FID.clickReload = clickReload;
		FID.requesetSendFunc = requesetSendFunc;
		// Search starts the async detail fetch; the dialog stays hidden until the response
		// arrives.
		FID.Search();
	}
}
