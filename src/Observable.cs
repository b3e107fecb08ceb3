using System.Collections.Generic;

/// <summary>
/// 変更を監視するobservableクラス.
/// </summary>
public class Observable
{
	/// <summary>
	/// 観察者.
	/// </summary>
	List<IObserver> observers = new List<IObserver>();

	/// <summary>
	/// 保持しているobserversに通知する.
	/// </summary>
	public void NotifyObservers()
	{
		// Adding or removing an observer from inside OnNotify throws, because the list is being
		// enumerated.
		foreach (IObserver ob in observers)
		{
			ob.OnNotify();
		}
	}

	/// <summary>
	/// Observerの登録.
	/// </summary>
	public void AddObserver(IObserver observer)
	{
		// Duplicates are allowed and are notified once for each time they were added.
		this.observers.Add(observer);
	}

	/// <summary>
	/// Observerの削除.
	/// </summary>
	public void RemoveObserver(IObserver observer)
	{
		this.observers.Remove(observer);
	}
}
