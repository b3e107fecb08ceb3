/// <summary>
/// ボタンを押せる状態か (モーダルが開いていないか) を返す.
/// </summary>
public delegate bool IsModalOpen();
