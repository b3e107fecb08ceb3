/// <summary>
/// スキル一覧のスクロールビューの表示切り替え.
/// </summary>
public delegate void DelegateOnClickSkillListScroll(bool isView);
