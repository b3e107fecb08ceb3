/*
 * Holds a string and converts it on assignment: the implicit operators return it unchanged or run
 * the matching Parse for bool, int, long, float or double.
 */
using UnityEngine;

public class LexicalCastResult
{
	string from = string.Empty;

	public LexicalCastResult(string from)
	{
		this.from = from;
	}

	public static implicit operator string(LexicalCastResult result) { return result.from; }
	public static implicit operator bool(LexicalCastResult result) { return bool.Parse(result.from); }
	/// <summary>
	/// int n = Lexical.Cast("42") yields 42; text that is not a valid number makes Parse throw.
	/// </summary>
	public static implicit operator int(LexicalCastResult result) { return int.Parse(result.from); }
	public static implicit operator long(LexicalCastResult result) { return long.Parse(result.from); }
	public static implicit operator float(LexicalCastResult result) { return float.Parse(result.from); }
	public static implicit operator double(LexicalCastResult result) { return double.Parse(result.from); }
}
