/// <summary>
/// サポーターのレベルアップ.
/// </summary>
public delegate void ClickLevelSupporter(SupporterBase supporterBase, bool unlockCondition);
