/// <summary>
/// 「もう一度引く」を出すか.
/// </summary>
public delegate bool ViewGachaRetry(GachaMaster gachaMaster);
