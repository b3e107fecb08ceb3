/// <summary>
/// Observable の通知を受け取る側.
/// </summary>
public interface IObserver
{
	void OnNotify();
}
