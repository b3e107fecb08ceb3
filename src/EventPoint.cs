/// <summary>
/// Adds points to currentValue and caps the total at the maximum given at construction.
/// </summary>
public class EventPoint : DataSource<long> {
	static long maxValue;

	public EventPoint ( long maxValue ) {
		EventPoint.maxValue = maxValue;
	}

	public void Add ( long value ) {
		currentValue += value;
		if ( currentValue > maxValue ) {
			currentValue = maxValue;
		}
	}
}
