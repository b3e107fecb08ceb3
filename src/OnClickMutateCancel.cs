/// <summary>
/// 復活 (ミュテート) をやめる.
/// </summary>
public delegate void OnClickMutateCancel();
