/// <summary>
/// フレンド一覧の再読み込み.
/// </summary>
public delegate void ClickReload();
