/*
 * Base for the inbox dialogs. It keeps the unread-count badges on the friend and present tabs up
 * to date. Start finds both badges and refreshes them. Subclasses call UpDateFeed again after
 * their data changes, which also asks the menu, if present, to refresh its own present badge.
 */
using System.Collections.Generic;
using UnityEngine;

public class InBoxBase : DialogBase
{
	/// <summary>
	/// フレンドの未読アイコン
	/// </summary>
	protected GameObject friendFeed;
	
	/// <summary>
	/// プレゼントの未読アイコン
	/// </summary>
	protected GameObject presentFeed;

	protected override void Start()
	{
		friendFeed   = gameObject.transform.FindChild("BG/InnerBG/ButtonFriend/Feed").gameObject;
		presentFeed  = gameObject.transform.FindChild("BG/InnerBG/ButtonPresent/Feed").gameObject;

		UpDateFeed();
	}
	
	///　未読アイコンを更新する
	protected void UpDateFeed()
	{
		UpdateFeedPresent();
		UpdateFeedFriend();
		UpdateFeedMenu();
	}
	
	/// プレゼントの変更監視
	protected void UpdateFeedPresent()
	{
		// A badge is shown by setting its sprite alpha to 1 and the count as label text. With zero
		// items the alpha is 0 and the text is empty, so nothing is drawn.
		if(GameData.presentData.Length > 0) {
			presentFeed.transform.GetComponent<UISprite>().alpha = 1;
			presentFeed.transform.FindChild("Label").GetComponent<UILabel>().text = GameData.presentData.Length.ToString();
		}else {
			presentFeed.transform.GetComponent<UISprite>().alpha = 0;
			presentFeed.transform.FindChild("Label").GetComponent<UILabel>().text = string.Empty;
		}
	}
	
	
	///	フレンド　変更監視
	protected void UpdateFeedFriend()
	{
		List<Dictionary<string , object>> recievedFriendData = GameData.userData.GetFriendList( Api.Key.Receive );

		// The friend count is the number of entries in the stored received-request list.
		if(recievedFriendData.Count > 0) {
			friendFeed.transform.GetComponent<UISprite>().alpha = 1;
			friendFeed.transform.FindChild("Label").GetComponent<UILabel>().text = recievedFriendData.Count.ToString();
		}else {
			friendFeed.transform.GetComponent<UISprite>().alpha = 0;
			friendFeed.transform.FindChild("Label").GetComponent<UILabel>().text = string.Empty;
		}
	}
	
	/// <summary>
	/// ・未読を見ているのでアップデートをする
	/// </summary>
	private void UpdateFeedMenu()
	{
		GameObject controller = GameObject.Find( "MenuController" );
		// The menu refresh is skipped when no MenuController is in the scene, for example outside
		// the main menu.
		if( controller != null ){
			MenuController script = GameObject.Find("MenuController").GetComponent<MenuController>();
			script.SetPresentFeed();
		}
	}
}
