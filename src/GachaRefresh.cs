/// <summary>
/// ガシャ情報の更新.
/// </summary>
public delegate void GachaRefresh();
