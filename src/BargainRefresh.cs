/// <summary>
/// バーゲン画面の再描画.
/// </summary>
public delegate void BargainRefresh();
