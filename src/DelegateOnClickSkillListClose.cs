/// <summary>
/// スキル一覧を閉じた後の処理.
/// </summary>
public delegate void DelegateOnClickSkillListClose();
