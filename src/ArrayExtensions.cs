using System;

/// <summary>
/// List-style Find and Sort on arrays.
/// </summary>
public static class ArrayExtensions
{
	/// <summary>
	/// The first element that matches, or default(T).
	/// </summary>
	public static T Find<T>(this T[] array, Predicate<T> match)
	{
		return Array.Find(array, match);
	}

	/// <summary>
	/// Sorts the array in place.
	/// </summary>
	public static void Sort<T>(this T[] array, Comparison<T> comparison)
	{
		Array.Sort(array, comparison);
	}
}
