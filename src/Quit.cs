using System;
using UnityEngine;

/// <summary>
/// 戻るキーで開く「ゲームを終了しますか？」ダイアログ. postClose runs when the dialog closes without
/// quitting (it is DialogBase.closeDialog), so the opener can accept the back key again.
/// </summary>
public class Quit : DialogBase
{
	public Action postClose {
		get { return closeDialog; }
		set { closeDialog = value; }
	}

	protected override void Start()
	{
		transform.FindChild("Label").GetComponent<UILabel>().text = L10n.Get("ゲームを終了しますか？");
		UIEventListener.Get(transform.FindChild("ButtonYes").gameObject).onClick = OnClickQuit;
		UIEventListener.Get(transform.FindChild("ButtonNo").gameObject).onClick = Close;
	}

	/// <summary>
	/// アプリを終了する.
	/// </summary>
	public void OnClickQuit(GameObject go)
	{
		AudioPlayer.PlaySE("Select");
		Application.Quit();
	}

	public override void Close(GameObject go)
	{
		AudioPlayer.PlaySE("Select");
		base.Close(go);
	}
}
