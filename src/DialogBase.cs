/*
 * Base class for dialogs. CloseWindow is the shared close path. It marks the dialog finished,
 * lowers panel depth through DialogController and runs closeDialog. It then unloads unused assets,
 * publishes the transition-enable topic and destroys the parent panel. Subclasses override Close
 * or the virtual lifecycle hooks and end up in CloseWindow.
 */
using UnityEngine;
using Kuchen;
using System;

/// <summary>
/// ウィンドウベースクラス
/// </summary>
public class DialogBase : MonoBehaviour
{
    public static string childName = "DialogChild";
	
	/// <summary>
	/// Set by subclasses and read through IsInvalidEscapeKey.
	/// </summary>
	protected bool isInvalidEscapeKey;

    public bool isDialogFinished {get; private set;}

    /// <summary>
    /// ダイアログが閉じられた（終わった）際に呼ばれる
    /// </summary>
    protected virtual void DialogFinished()
    {
        this.isDialogFinished = true;
    }

    /// <summary>
    /// クローズキー入力の無効フラグを取得
    /// </summary>
    public bool IsInvalidEscapeKey()
    {
		return isInvalidEscapeKey;
    }

    /// <summary>
    /// ダイアログが閉じられたときに必要に応じて呼ぶ処理などを登録
    /// </summary>
    public Action closeDialog;

    protected virtual void Awake()
    {

    }

    protected GameObject _partsPrefab()
    {
        return null;
    }

    protected void Init()
    {
        GameObject partsPrefab = _partsPrefab();
        if(partsPrefab) {
            partsPrefab.transform.parent = transform;
        }
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    /// <summary>
    /// 単純にWindowを閉じる
    /// </summary>
    public virtual void CloseWindow()
    {
        // Marked finished first, so isDialogFinished is already true when closeDialog runs.
        DialogFinished();
        // GetComponentsInChildren also returns this component itself, so Length - 1 is the number
        // of nested dialogs. Example: one nested dialog gives an offset of 1.
        var dialogChildList = GetComponentsInChildren<DialogBase>();
        var depthOffset = (dialogChildList != null ? dialogChildList.Length - 1 : 0); // 子のダイアログ数を見て，深さを調整するための引数

        // Dialogs sit directly under a UIPanel object; that panel's depth drives the depth change,
        // and the same panel is destroyed at the end.
        GameObject panel = gameObject.transform.parent.gameObject;
		DialogController.DepthDownAtClose(panel.GetComponent<UIPanel>().depth, depthOffset);

		//モーダル（subtitle含む）クローズ時、クローズ処理してやる
		if (closeDialog != null)
		{
			// closeDialog is a multicast Action, so every registered handler runs in registration
			// order.
			closeDialog();        // デリゲートに登録された処理を順々に呼び出す
		}
		
        Util.UnloadUnusedAssets();
        this.Publish("Topic.TransitionManager.Enable");
		// Destroying the panel also removes this dialog, since it is the panel's child.
		Destroy(panel);
    }

    /// <summary>
    /// Dialogを閉じるときの汎用メソッド
    /// </summary>
    /// <param name="go"></param>
    public virtual void Close(GameObject go)
    {
        // Default close; subclasses add their own steps and then call this.
        CloseWindow();
    }


    public void CloseAllWindow()
    {
        this.CloseWindow();
    }

    /// <summary>
    /// Voiceを再生する
    /// </summary>
    /// <param name="voiceName">ボイス名</param>
    public void VoicePlay(string voiceName)
    {
        AudioUtil.PlaySingleVoice(voiceName);
    }

    /// <summary>
    /// SEを再生する
    /// </summary>
    /// <param name="seName">SE名</param>
    public void SEPlay(string seName)
    {
        AudioPlayer.PlaySE( seName );
    }

    /// <summary>
    /// Voiceを再生する
    /// </summary>
    /// <param name="voiceName">ボイス名</param>
    /// <param name="voiceDelayedTime">ボイス再生指定時間</param>
    public void VoiceDelayedPlay(string voiceName, float voiceDelayedTime)
    {
        AudioUtil.PlayDelayedVoice(voiceName, voiceDelayedTime);
    }

    /// <summary>
    /// Seを再生する(Select)
    /// </summary>
    public void SEPlaySelect()
    {
        this.SEPlay("Select");
    }
     /// <summary>
    /// Voiceを再生する(close)
    /// </summary>
    public void VoicePlayClose(bool random = false)
    {
        // random picks a random close voice; otherwise the fixed "say_close" voice plays.
        if (random)
        {
            AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
        }
        else
        {
            this.VoicePlay("say_close");
        }
    }
}
