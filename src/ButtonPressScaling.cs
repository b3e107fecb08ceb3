/*
 * Gives a button press feedback: pointer down shrinks it toward pressedScale and pointer up grows
 * it back. Both directions are driven by one coroutine that moves elapsedSeconds forward or
 * backward. Awake can also switch the Button's transition to a color tint whose fade lasts as long
 * as the scale animation.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// ボタンタッチ時に拡大縮小する処理
/// </summary>
[RequireComponent(typeof(Button))]
public class ButtonPressScaling : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// 通常サイズ
    /// </summary>
    public Vector3 normalScale = new Vector3(1f, 1f, 1f);

    /// <summary>
    /// 凹んだサイズ
    /// </summary>
    public Vector3 pressedScale = new Vector3(0.95f, 0.95f, 0.95f);

    /// <summary>
    /// 動作時間[sec]
    /// </summary>
    public float duration = 0.2f;

    /// <summary>
    /// 色味を変化させるか
    /// </summary>
    public bool colorChange = true;

    /// <summary>
    /// 通常色
    /// </summary>
    public Color normalColor = new Color(1f, 1f, 1f, 1f);

    /// <summary>
    /// ハイライト色
    /// </summary>
    public Color highlightedColor = new Color(1f, 1f, 1f, 1f);

    /// <summary>
    /// 押下色
    /// </summary>
    public Color pressedColor = new Color(0.5f, 0.5f, 0.5f, 1f);

    /// <summary>
    /// 無効色
    /// </summary>
    public Color disabledColor = new Color(0.25f, 0.25f, 0.25f, 1f);

    

    private Button button;

    private float elapsedSeconds;

    private bool isReversed;

    private bool isPlaying;

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        this.button = this.GetComponent<Button>();

        if (this.colorChange)
        {
            // カラーによる視覚的変化がOnを意味する
            this.button.transition = Selectable.Transition.ColorTint;

            var colors = this.button.colors;
            colors.colorMultiplier = 1f;
            // The fade time matches the scale duration, so color and size change together.
            colors.fadeDuration = duration;
            colors.normalColor = this.normalColor;
            colors.highlightedColor = this.highlightedColor;
            colors.pressedColor = this.pressedColor;
            colors.disabledColor = this.disabledColor;
            this.button.colors = colors;
        }
        else
        {
            // なしが視覚的変化がOffを意味する
            this.button.transition = Selectable.Transition.None;
        }
        
    }

    #region IPointerDownHandler members.

    /// <summary>
    /// オブジェクトをクリックすると呼ばれる
    /// </summary>
    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        this.ActivePressedAnimation();
    }

    #endregion

    #region IPointerUpHandler members.

    /// <summary>
    /// オブジェクトをリリースすると呼ばれる
    /// </summary>
    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        this.ActiveReleasedAnimation();
    }

    #endregion

    /// <summary>
    /// 押下アニメーションを開始する
    /// </summary>
    private void ActivePressedAnimation()
    {
        this.isReversed = false;
        // isPlaying keeps a single coroutine running; a press during a running release only flips
        // isReversed, and the same loop turns around.
        if (!this.isPlaying)
        {
            StartCoroutine(OnUpdate());
        }
    }

    /// <summary>
    /// 解放アニメーションを開始する
    /// </summary>
    private void ActiveReleasedAnimation()
    {
        this.isReversed = true;
        if (!this.isPlaying)
        {
            StartCoroutine(OnUpdate());
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    private IEnumerator OnUpdate()
    {
        this.isPlaying = true;
        // The do-while always takes at least one step, so a start from either end moves away from
        // it. The loop ends on reaching 0 (fully released) or duration (fully pressed).
        do
        {
            // Unscaled time keeps the animation running while the game's time scale is paused at
            // zero.
            this.elapsedSeconds += (isReversed ? -1f : 1f) * Time.unscaledDeltaTime;
            this.elapsedSeconds = Mathf.Clamp(this.elapsedSeconds, 0f, this.duration);
            // The ratio is the interpolation factor. For example, 0.1 s of 0.2 s gives 0.5, which
            // is halfway from scale 1 to 0.95 on the linear curve, so 0.975.
            transform.localScale = Easing.Apply(this.normalScale, this.pressedScale, (this.elapsedSeconds / this.duration), Easing.Type.Linear);
            yield return null;
        } while (0 < this.elapsedSeconds && this.elapsedSeconds < this.duration);

        // Cleared only on exit, so the next pointer event starts a fresh coroutine from the
        // current elapsedSeconds.
        this.isPlaying = false;
    }
}
