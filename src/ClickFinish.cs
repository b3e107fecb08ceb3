/// <summary>
/// エラーダイアログの「終了」.
/// </summary>
public delegate void ClickFinish();
