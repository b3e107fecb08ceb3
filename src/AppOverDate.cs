/*
 * Error screen shown when the date has changed: it sets a localized message and wires the close
 * button to return to the title through ErrorBase.clickFinish().
 */
using UnityEngine;

public class AppOverDate : ErrorBase
{
	/// <summary>
	/// Set on the first tap and never cleared, so only that tap plays the sound and calls
	/// clickFinish.
	/// </summary>
	private bool clickExec;
	
	protected override void Awake()
	{
		//ラベル設定
		UILabel label = transform.FindChild("Text").GetComponent <UILabel>();
		label.text = L10n.Get("日付が変わりました\nタイトル画面に戻ります");
		
		//ボタンイベント登録
		GameObject btnCLose = transform.FindChild("ButtonClose").gameObject;
		UIEventListener.Get(btnCLose).onClick = OnClickReturnTitle;
	}
	
	/// <summary>
	/// タイトル画面に戻るボタンをタップ
	/// </summary>
	/// <param name="go">Go.</param>
	public void OnClickReturnTitle (GameObject go)
	{
		if (clickExec) {
			return;
		}
		clickExec = true;

		//SE
		AudioPlayer.PlaySingleSE("Select");
		
		//親クラスの終了イベント呼出
		clickFinish();
	}
}
