using System;
using System.Collections.Generic;

/// <summary>
/// Look-ups on dictionaries.
/// </summary>
public static class DictionaryExtensions
{
	/// <summary>
	/// key is present and its value satisfies predicate.
	/// </summary>
	public static bool IsMatch<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, Func<TValue, bool> predicate)
	{
		TValue value;
		return dictionary.TryGetValue(key, out value) && predicate(value);
	}

	/// <summary>
	/// The value under key, or default(TValue) when key is absent.
	/// </summary>
	public static TValue GetValueOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key)
	{
		TValue value;
		return dictionary.TryGetValue(key, out value) ? value : default(TValue);
	}

	/// <summary>
	/// The first entry that matches, or default(KeyValuePair) when none does.
	/// </summary>
	public static KeyValuePair<TKey, TValue> Find<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, Func<KeyValuePair<TKey, TValue>, bool> match)
	{
		foreach (var pair in dictionary) {
			if (match(pair)) return pair;
		}
		return default(KeyValuePair<TKey, TValue>);
	}
}
