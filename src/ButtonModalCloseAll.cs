/// <summary>
/// モーダルを閉じるボタン（重ねているモーダルを全て閉じる）
/// </summary>
public class ButtonModalCloseAll : ButtonBase
{
    /// <summary>
    /// 実行メッセージ
    /// </summary>
    protected override string onClickTopic
    {
        get
        {
            // Closes every stacked modal at once.
            return "Modal.CloseAll";
        }
    }
}
