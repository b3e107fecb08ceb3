/// <summary>
/// コスプレ詳細を閉じた後の処理.
/// </summary>
public delegate void ClickCloseCosplayDetail();
