/// <summary>
/// フレンド申請を送った後の処理.
/// </summary>
public delegate void RequesetSendFunc(bool flg);
