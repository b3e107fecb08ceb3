/*
 * Dialog shown when the session's host connection is lost. Awake wires the Close button to the
 * Close override and fills two labels with localized text. EndBattle ends the session, destroys
 * the SessionController object, plays a select sound, loads the "Session" scene and closes the
 * dialog. The other public methods toggle parts of the window.
 */
using UnityEngine;


public class SessionDisConnect : DialogBase
{
	public UILabel text;
	public GameObject text2;
	public GameObject titleSprite;
	public GameObject titleTextSprite;
	public GameObject close;
	
	protected override void Awake()
	{
		// このウィンドウを閉じるボタン
		GameObject buttonObj = transform.FindChild("Close").gameObject;
		// The click goes to the override below, so a close voice plays.
		UIEventListener.Get(buttonObj).onClick = Close;

		UILabel tempLabel1 = transform.FindChild("Label1").GetComponent<UILabel>();
    	UILabel tempLabel2 = transform.FindChild("Label2").GetComponent<UILabel>();

		tempLabel1.text = L10n.Get("たいせん募集した人のせつぞくが\n切れてしまいました。");
		tempLabel2.text = L10n.Get("みんなでランのトップへもどります");
  	}

	public void EndBattle()
	{
		// ゲームオブジェクトを削除
		var session = GameObject.Find("SessionController");
		// When no SessionController object exists, the session steps are skipped but the scene
		// still changes.
		if (session) {
			session.GetComponent<SessionController>().EndSession();
		    GameObject.Destroy(session.gameObject);
		}
		AudioPlayer.PlaySingleSE("Select");
		SceneLoader.LoadLevel("Session", false);
		// Calling the base directly closes the dialog without the close voice.
		base.Close(this.gameObject);
		
	}
	// メッセージを変更する
	public void ChangeMessage(string message)
	{
		text.text = message;
	}
	// メッセージの下のゲストメッセージフラグを変更
	public void ChangeText2Flg(bool flg)
	{
		this.text2.SetActive(flg);
	}
	// 親ウィンドウのタイトルフラグ変更
	public void ChangeTitleFlg(bool flg)
	{
		this.titleSprite.SetActive(flg);
		this.titleTextSprite.SetActive( flg );
	}
	// 親ウィンドウの×ボタンがあるかどうか
	public void ChangeClose( bool flg )
	{
		this.close.SetActive( flg );
	}

	public override void Close(GameObject go)
	{
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		base.Close(go);
	}
}
