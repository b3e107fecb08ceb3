using System.Globalization;

/// <summary>
/// Conversions of text values (master rows, prefs). null or empty gives 0 or false.
/// </summary>
public static class StringExtensions
{
	public static int ToInt(this string value)
	{
		return string.IsNullOrEmpty(value) ? 0 : int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// "1" and "true"/"True" are true.
	/// </summary>
	public static bool ToBool(this string value)
	{
		return ObjectExtensions.ToBool(value);
	}
}
