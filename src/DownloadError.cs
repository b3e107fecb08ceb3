/*
 * Error dialog for a failed download. It shows a localized title and message, displays the error
 * code passed in through errorCount, and on close returns to the title scene and frees loaded
 * assets and memory.
 */
using System;
using UnityEngine;

public class DownloadError : DialogBase
{
	public int errorCount;

	//=========================================================
	//	初期化
	//=========================================================

	protected override void Awake() {
		GameObject button;
		// 閉じるボタン
		button = transform.FindChild("ButtonClose").gameObject;
		UIEventListener.Get( button ).onClick = Close;
		// エラーコードタイトル
		transform.FindChild( "ErrorCodeTitle" ).GetComponent<UILabel>().text = L10n.Get( "エラーコード：" );
		// 文言
		transform.FindChild( "ErrorString" ).GetComponent<UILabel>().text = L10n.Get( "通信に失敗しました\nタイトル画面に戻ります" );
	}

	//=========================================================
	//	毎フレームアップデート
	//=========================================================

	protected override void Update()
	{
		// errorCount works as a one-shot request: a positive value is written to the label and
		// then reset to 0, so the label changes once for each new value rather than every frame.
		if (errorCount > 0)
		{
			GameObject errorCountLabel = transform.FindChild("ErrorCode").gameObject;
			errorCountLabel.GetComponent<UILabel>().text = errorCount.ToString();

			errorCount = 0;
		}
	}

	//=========================================================
	//	閉じる
	//=========================================================

	public override void Close( GameObject go ) {
		AudioPlayer.PlaySingleSE( "Select" );
		SceneLoader.LoadLevel("Title", false);
		GalmeNo.AssetLoader.UnloadAll();
		AudioPlayer.ClearCache();
		GC.Collect();
		// Waiting for finalizers between the two collections lets the second pass reclaim objects
		// whose finalizers ran after the first pass.
		GC.WaitForPendingFinalizers();
		GC.Collect();
	}
}
