/// <summary>
/// ショップ・不足ダイアログを閉じた後の処理.
/// </summary>
public delegate void ClickCloseEvent();
