/// <summary>
/// ガシャ演出からのコールバック.
/// </summary>
public delegate void CloseGachaResult();
