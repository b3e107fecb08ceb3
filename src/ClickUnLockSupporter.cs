/// <summary>
/// サポーターの解放.
/// </summary>
public delegate void ClickUnLockSupporter(SupporterBase supporterBase, bool unlockCondition, UnityEngine.GameObject parentObject);
