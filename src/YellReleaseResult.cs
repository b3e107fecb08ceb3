/*
 * Result dialog shown after a seat is added. Awake updates the menu's user info and adult display
 * when a MenuController exists, sets the localized labels and writes 0 to the YellSeatOpenDialog
 * entry. Start plays a voice, and Close plays the Select sound before the base close.
 */
using UnityEngine;

public class YellReleaseResult : DialogBase
{
	protected override void Awake ()
	{
		GameObject btnClose = transform.FindChild("button").gameObject;
		UIEventListener.Get(btnClose).onClick = Close;
		
		GameObject menu = GameObject.Find("MenuController");
		// Without a MenuController object in the scene, the menu update is skipped.
		if (menu != null) {
			MenuController menuController = menu.GetComponent<MenuController>();
			menuController.UserInfoUpdate();
			menuController.SetAdult(true);
		}
		//ラベル初期化
		UILabel refresh = transform.FindChild("text1/label1").GetComponent<UILabel>();
		UILabel retry = transform.FindChild("text1/label2").GetComponent<UILabel>();
		
		refresh.text = L10n.Get("おうえんせき がふえました！");
		retry.text = L10n.Get("おうえん してくれるおとなを呼ぼう！");
		
		// Runs every time this dialog is built, whether or not the menu was found.
		GameData.userData.additionalStore[Api.Key.YellSeatOpenDialog] = 0;
	}

	protected override void Start ()
	{
		// 座席が空きましたボイス
		AudioUtil.PlaySingleVoice("say_wahaha");
	}
	
	/// <summary>
	/// 閉じる
	/// </summary>
	public override void Close (GameObject go)
	{
		//SE
		AudioPlayer.PlaySingleSE("Select");
		base.Close(go);
	}
	
}
