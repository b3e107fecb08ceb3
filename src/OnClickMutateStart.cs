/// <summary>
/// 復活 (ミュテート) を始める.
/// </summary>
public delegate void OnClickMutateStart();
