/// <summary>
/// フレンド一覧のスクロールビューの表示切り替え.
/// </summary>
public delegate void ClickscrollView(bool flg);
