/// <summary>
/// Observableのデータ部分（値）.
/// </summary>
public class DataSource<T> : Observable
{
	/// <summary>
	/// Observers are notified only through the protected setter; changes made inside T go
	/// unnoticed.
	/// </summary>
	T currentValueBody;

	/// <summary>
	/// 現在の値.
	/// </summary>
	public T currentValue
	{
		get
		{
			return currentValueBody;
		}
		protected set
		{
			currentValueBody = value;
			NotifyObservers();
		}
	}
}
