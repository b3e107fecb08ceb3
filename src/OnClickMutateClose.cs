/// <summary>
/// 復活確認ダイアログを閉じる.
/// </summary>
public delegate void OnClickMutateClose();
