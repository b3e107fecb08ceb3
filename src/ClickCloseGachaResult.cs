/// <summary>
/// ガシャ結果を閉じた.
/// </summary>
public delegate void ClickCloseGachaResult();
