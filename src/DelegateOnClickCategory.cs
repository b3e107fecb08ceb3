/// <summary>
/// キャラクタータブのカテゴリを押した.
/// </summary>
public delegate void DelegateOnClickCategory(int tabIndex, bool flag);
