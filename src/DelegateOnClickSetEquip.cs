/// <summary>
/// スキルを装備する.
/// </summary>
public delegate void DelegateOnClickSetEquip(AdultEffect adultEffect);
