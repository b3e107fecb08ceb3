/// <summary>
/// 通信エラーダイアログの「リトライ」.
/// </summary>
public delegate void ClickRetry();
