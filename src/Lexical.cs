/// <summary>
/// Wraps a string so that assigning it to a target type parses it through implicit conversions.
/// </summary>
public class Lexical
{
	public static LexicalCastResult Cast(string from)
	{
		return new LexicalCastResult(from);
	}
}
