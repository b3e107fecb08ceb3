/// <summary>
/// プレゼント一覧のスクロールビューの表示切り替え.
/// </summary>
public delegate void OnClickSetScrollView(bool isView);
