/// <summary>
/// プレゼントを 1 つ受け取る.
/// </summary>
public delegate void OnClickReceiveOne(int itemNo);
