/// <summary>
/// ビンゴの台紙のマスを押した.
/// </summary>
public delegate void DelegateOnClickBingoMount(int bingoIndex);
