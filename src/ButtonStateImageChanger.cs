using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ボタンの状態によって表示イメージを切りかえる処理
/// </summary>
[RequireComponent(typeof(Button))]
[RequireComponent(typeof(Image))]
public class ButtonStateImageChanger : MonoBehaviour
{
    /// <summary>
    /// 状態
    /// </summary>
    public enum State
    {
        On = 0,
        Off,
    };

    /// <summary>
    /// 画像（有効）
    /// </summary>
    public Sprite imageOn;

    /// <summary>
    /// 画像（無効）
    /// </summary>
    public Sprite imageOff;
    
    /// <summary>
    /// 初期状態
    /// </summary>
    public State defaultState = State.Off;

    /// <summary>
    /// ボタン
    /// </summary>
    private Button button;
    
    /// <summary>
    /// イメージ
    /// </summary>
    private Image image;

    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        this.button = this.GetComponent<Button>();
        this.image = this.GetComponent<Image>();

        // 初期化
        StateChange(defaultState);
    }

    /// <summary>
    /// State変更
    /// </summary>
    /// <param name="state"></param>
    public void StateChange(State state)
    {
        switch (state)
        {
            // On is treated as the selected state: the button stops taking taps and raycasts.
            // Unknown values behave like On.
            case State.On:
            default:
                this.image.sprite = this.imageOn;
                this.image.raycastTarget = false;
                this.button.enabled = false;
                break;

            // Off makes the button tappable again.
            case State.Off:
                this.image.sprite = this.imageOff;
                this.image.raycastTarget = true;
                this.button.enabled = true;
                break;
        }
    }
}
