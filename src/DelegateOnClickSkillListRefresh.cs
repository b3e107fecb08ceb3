/// <summary>
/// スキル一覧の再描画.
/// </summary>
public delegate void DelegateOnClickSkillListRefresh();
