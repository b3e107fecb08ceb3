/// <summary>
/// モーダルを閉じるボタン
/// </summary>
public class ButtonModalClose : ButtonBase
{
    /// <summary>
    /// 実行メッセージ
    /// </summary>
    protected override string onClickTopic
    {
        get
        {
            // Closes only the topmost modal.
            return "Modal.Close";
        }
    }
}
