/// <summary>
/// Empty generic base shared by the row types; both constructors do nothing.
/// </summary>
public abstract class RecordBase<Type>
{
	protected RecordBase()
	{
	}

	protected RecordBase(System.Collections.Generic.Dictionary<string, string> record)
	{
	}
}
