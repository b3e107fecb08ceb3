/*
 * Displays one friend or non-friend entry in FriendInfo's grid; FriendInfo fills the public fields
 * and the row's name before calling Draw. The first Draw fills the labels and thumbnail and, for
 * friends, wires the click handlers and topic subscriptions; every Draw then refreshes the
 * present-bag button. A click publishes a transition request, and the matching result topic calls
 * FriendDetail or SendBag. SendBag runs a SendBag component and then updates the friend or reloads
 * the menu list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Kuchen;

// フレンド情報表示
public class FriendList : MonoBehaviour
{
	
	public GameObject panelMain;
	public Dictionary<string, object> record;
	public List<Dictionary<string, string>> listCosplayBase;
	public Friend friend;
	public FriendDetail friendDetail;
	/// <summary>
	/// Hidden in Awake and shown only for friends, so ChangeSendBagInfo leaves non-friend rows
	/// untouched.
	/// </summary>
	private GameObject friendSendBag;
	private UISprite friendSendBagBG;
	private bool isInitialize = false;

	private void Awake()
	{
		friendSendBag = transform.FindChild("BagButton").gameObject;
		friendSendBagBG = transform.FindChild("BagButton/Background").GetComponent<UISprite>();
		friendSendBag.SetActive(false);
	}
	
	public void Draw()
	{
		
		if (!isInitialize) {
			// widget
			UILabel labelNickname = transform.FindChild("Nickname").GetComponent<UILabel>();
			GameObject thumbnailCard = transform.FindChild("Thumbnail").gameObject;
			UILabel labelHighPoint = transform.FindChild("HighPoint").GetComponent<UILabel>();
			UILabel labelLastLogin = transform.FindChild("LastLogin").GetComponent<UILabel>();
			
			// equip card
			CosplayBase cosBase = (CosplayBase)listCosplayBase.Find(s => s["card_id"] == friendDetail.equip_card_id.ToString());
			AtlasChangeCosplay.Draw(thumbnailCard, cosBase, AtlasChangeCosplay.TYPE.Icon);
			
			// nickname
			labelNickname.text = friendDetail.nickname;
			
			// HighPoint
			labelHighPoint.text = string.Format("{0:#,0}", friendDetail.hi_point);
			
			// LastLogin
			labelLastLogin.text = Util.LastLoginText(friendDetail.last_login_date);
			
			GameObject bgRank = transform.FindChild("RankBG").gameObject;
			if (friend != null && friend.isFriend()) {
				// フレンド情報
				UIEventListener.Get(gameObject).onClick = OnClickFriendDetail;
				
				// つかいたい
				UIEventListener.Get(friendSendBag).onClick = OnClickSendBag;
				
				// レベルの部分を切り替える
				bgRank.SetActive(false);
				friendSendBag.SetActive(true);
				
				// Topic names include the row name, e.g. row 100_Friend subscribes to
				// Topic.TransitionManager.Result.100_Friend_Detail and the matching _SendBag
				// topic, which pair with what the click handlers publish, so results reach the row
				// that made the request.
				this.Subscribe<bool>(string.Format("{0}.{1}", "Topic.TransitionManager.Result", string.Format("{0}_{1}", gameObject.name, "Detail")), FriendDetail);
				this.SubscribeAndStartCoroutine<bool>(string.Format("{0}.{1}", "Topic.TransitionManager.Result", string.Format("{0}_{1}", gameObject.name, "SendBag")), SendBag);
			} else {
				// レベル
				GameObject labelLevel = transform.FindChild("RankBG/LabelLevel").gameObject;
				labelLevel.GetComponent<AtlasNumber>().number = friendDetail.level;
				// Non-friends show a level instead: below 10 the number moves to x -25, below 100
				// to x -12.5, and 100 or more keeps the prefab position.
				if (friendDetail.level < 10) {
					labelLevel.transform.localPosition = new Vector3(-25, 0, 0);
				} else if (friendDetail.level < 100) {
					labelLevel.transform.localPosition = new Vector3(-12.5f, 0, 0);
				}

				bgRank.SetActive(true);
			}
			
			isInitialize = true;
		}
		
		// おくりもの情報切り替え
		ChangeSendBagInfo();
	}
	
	private bool IsSendBag()
	{
		if (friend != null && friend.isFriend()) {
			// Only friends can get a present, and only when isSendOepnEnable allows it.
			return friend.isSendOepnEnable();
		}
		return false;
	}
	
	private void ChangeSendBagInfo()
	{
		// 見えない場合は何もしない
		if (!friendSendBag.activeSelf) {
			return;
		}
		
		bool useLabelObject = false;
		UILabel labelLabel1 = null; // 「あと」
		UILabel labelLastTime = null; //「9時間」
		// Label1 and LabelLastTime are optional; when Label1 is absent only the sprite changes.
		if (friendSendBag.transform.FindChild("Label1") != null) {
			// 旧デザイン用
			useLabelObject = true;
			labelLabel1 = friendSendBag.transform.FindChild("Label1").GetComponent<UILabel>();
			labelLastTime = friendSendBag.transform.FindChild("LabelLastTime").GetComponent<UILabel>();
		}
		
		if (IsSendBag()) {
			if (useLabelObject) {
				labelLabel1.text = string.Empty;
				labelLastTime.text = string.Empty;
			}
			friendSendBagBG.spriteName = "bag_on";
		} else {
			if (useLabelObject) {
				labelLabel1.text = L10n.Get("あと");
				// When the bag is unavailable, the labels show the time left until send_open_at.
				labelLastTime.text = Util.LastTimeTextWithin1Day(friend.send_open_at, false);
			}
			
			friendSendBagBG.spriteName = "bag_off";
		}
	}
	
	public void OnClickSendBag(GameObject go)
	{
		if (IsSendBag()) {
			this.Publish<string>("Topic.TransitionManager.Request", string.Format("{0}_{1}", gameObject.name, "SendBag"));
		}
	}
	
	private IEnumerator SendBag(bool flg)
	{
		if (!flg) {
			yield break;
		}
		
		AudioUtil.RandomPlayVoice(AudioUtil.Words.SendBag1);
		
		// Called by Exec. On success the friend is read again from user data by id, which picks up
		// the new send_open_at, and the button is refreshed; on failure the whole friend list is
		// reloaded through MenuController.
		System.Action<bool> postSend = (bool isSend) => {
			if (isSend) {
				Dictionary<string, object> friendRecord = GameData.userData.GetFriend(Api.Key.Friend, friend.convert2Dictionary(), "id");
				if (friendRecord != null) {
					friend = (Friend)Util.ConvertDictionaryObjectToString(friendRecord);
				}
				ChangeSendBagInfo();
			} else {
				MenuFriendInfoReload();
			}
		};
		
		// The SendBag component exists only while Exec runs; afterwards transitions are re-enabled
		// and a SendBagAll reload is published.
		gameObject.AddComponent<SendBag>();
		SendBag sendBag = GetComponent<SendBag>();
		yield return StartCoroutine(sendBag.Exec(friend, friendDetail, postSend));
		Destroy(gameObject.GetComponent<SendBag>());
		
		this.Publish("Topic.TransitionManager.Enable");
		this.Publish("Topic.SendBagAll.Reload");
		yield return null;
	}
	
	/// <summary>
	/// OnClickFriendDetail イベントハンドラー
	/// </summary>
	private void OnClickFriendDetail(GameObject go)
	{
		this.Publish<string>("Topic.TransitionManager.Request", string.Format("{0}_{1}", gameObject.name, "Detail"));
	}

	/// <summary>
	/// プロフィール画面へ遷移する（この先で更に、フレンド解除とかのダイアログが出る）
	/// </summary>
	/// <param name="flg">If set to <c>true</c> flg.</param>
	private void FriendDetail(bool flg)
	{
		if (!flg) {
			return;
		}
		
		// ENTERは入口が違うので、ここでSE再生
		AudioPlayer.PlaySE("Select");
		
		// comp is this row's own component.
		FriendList comp = gameObject.transform.GetComponent<FriendList>();
		GameObject gameDialog = DialogController.Open(panelMain, "FriendList/FriendInfoDetail", false);
		FriendInfoDetail dialogComponent = gameDialog.transform.FindChild(DialogBase.childName).GetComponent<FriendInfoDetail>();
		dialogComponent.playerId = comp.friendDetail.player_id;
		dialogComponent.Search();
	}
	
	private void MenuFriendInfoReload()
	{
		GameObject controller = GameObject.Find("MenuController");
		// No reload happens when MenuController is not in the scene.
		if (controller != null) {
			MenuController menu = controller.GetComponent<MenuController>();
			menu.FriendInfoReload(true);
		}
	}
}
