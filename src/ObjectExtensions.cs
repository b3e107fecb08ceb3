using System;
using System.Globalization;

/// <summary>
/// Conversions of JSON and cache values (long, double, string, bool, boxed numbers). null gives 0 or
/// false.
/// </summary>
public static class ObjectExtensions
{
	public static int ToInt(this object value)
	{
		return value == null ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
	}

	public static long ToLong(this object value)
	{
		return value == null ? 0L : Convert.ToInt64(value, CultureInfo.InvariantCulture);
	}

	public static float ToFloat(this object value)
	{
		return value == null ? 0f : Convert.ToSingle(value, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// true for true, "true"/"True", and any non-zero number or numeric text such as "1".
	/// </summary>
	public static bool ToBool(this object value)
	{
		if (value == null) return false;
		if (value is bool) return (bool)value;

		var text = value as string;
		if (text == null) {
			return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
		}

		text = text.Trim();
		bool b;
		if (bool.TryParse(text, out b)) return b;
		double d;
		return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && d != 0;
	}
}
