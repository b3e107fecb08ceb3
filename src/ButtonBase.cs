/*
 * Base class for buttons that turn a click into a published message. Awake connects the Button's
 * onClick to OnClick, can add the press-scaling effect, and subscribes to the topics that toggle
 * the button. OnClick publishes the subclass's onClickTopic and then calls the PostOnClick hook.
 * ButtonMuteFixedSeconds disables the button for a while through a coroutine that OnDisable
 * cancels.
 */
using System.Collections;
using Kuchen;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ボタンベース
/// </summary>
[RequireComponent(typeof(Button))]
public abstract class ButtonBase : MonoBehaviour
{

    /// <summary>
    /// ボタンを無効（スクリプト）するためのメッセージ
    /// </summary>
    public const string TopicSetEnabled = "Button.SetEnabled";

    /// <summary>
    /// ボタンを操作不可（アニメーション放棄）にするためのメッセージ
    /// </summary>
    public const string TopicSetInteractable = "Button.SetInteractable";

    /// <summary>
    /// ボタン押下でのアニメーションを行うかどうか
    /// </summary>
    public bool isButtonPressScaling = true;

    /// <summary>
    /// ポーズ中にボタンが押された場合
    /// ポーズ終了時から指定秒数後にタップ可能にする
    /// 最低値は 0.5秒 002003
    /// </summary>
    private float muteSeconds = 0.5f;

    /// <summary>
    /// ボタン
    /// </summary>
    protected Button button;
    
    /// <summary>
    /// 実行されるメッセージ
    /// </summary>
    protected abstract string onClickTopic { get; }

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        this.button = GetComponent<Button>();

        // RequireComponent normally guarantees a Button; if none is found nothing is connected, so
        // the button neither scales nor responds.
        if (this.button == null) return;

        if (this.isButtonPressScaling)
        {
            gameObject.AddComponent<ButtonPressScaling>();
        }
        
        this.button.onClick.AddListener(OnClick);

        this.Subscribe<bool>(ButtonBase.TopicSetEnabled, (flag) =>
        {
            this.button.enabled = flag;
        });

        this.Subscribe<bool>(ButtonBase.TopicSetInteractable, (flag) =>
        {
            this.button.interactable = flag;
        });
    }

    /// <summary>
    /// クリック時の処理
    /// </summary>
    protected virtual void OnClick()
    {
        // Clicks during a scene load are dropped, so neither the topic nor PostOnClick runs.
        if (SceneLoader.isLoading)
        {
            // ローディング中に戻るボタンが押されるのを回避
            // ※原因特定、対応を見送り
            return;
        }

        this.Publish(onClickTopic);
        this.PostOnClick();
    }

    /// <summary>
    /// ボタンクリック後処理
    /// </summary>
    protected virtual void PostOnClick()
    {
    }

    /// <summary>
    /// ボタンを一時的にオフにし
    /// 特定秒数後にオン
    /// </summary>
    protected void ButtonMuteFixedSeconds(float muteSeconds)
    {
        // Coroutines cannot start on an inactive object, so the call is ignored and the button
        // stays enabled.
        if (gameObject.activeSelf == false) return;

        this.muteSeconds = muteSeconds;

        this.button.enabled = false;
        // Stopping by name before restarting makes repeated calls reset the timer. For example,
        // muting for 1 s and then for 2 s half a second later re-enables the button 2 s after the
        // second call.
        StopCoroutine("ButtonMuteChecker");
        StartCoroutine("ButtonMuteChecker");
    }

    IEnumerator ButtonMuteChecker()
    {
        yield return new WaitForSeconds(this.muteSeconds);
        this.button.enabled = true;
    }

    // ポーズ中はタップできないように
    void OnDisable()
    {
        StopCoroutine("ButtonMuteChecker");
        // Disabling the object halts the timer coroutine, so the button is re-enabled here instead
        // of staying disabled.
        this.button.enabled = true;
    }
}
