using System.Collections.Generic;

/// <summary>
/// シーン内で共有する参照のキャッシュ. A plain string-keyed store; scenes Clear it when they start
/// or leave.
/// </summary>
public static class RefCache
{
	private static Dictionary<string, object> store = new Dictionary<string, object>();

	/// <summary>
	/// Stores value under key, replacing an earlier one.
	/// </summary>
	public static void Set(string key, object value)
	{
		store[key] = value;
	}

	/// <summary>
	/// The value under key as T; default(T) when nothing is stored or the value is not a T yet (e.g.
	/// the plain object BattleSceneController stores while it creates the players), so callers may
	/// look again later.
	/// </summary>
	public static T Get<T>(string key)
	{
		object value;
		if (!store.TryGetValue(key, out value) || !(value is T)) {
			return default(T);
		}
		return (T)value;
	}

	public static bool Contains(string key)
	{
		return store.ContainsKey(key);
	}

	public static void Remove(string key)
	{
		store.Remove(key);
	}

	public static void Clear()
	{
		store.Clear();
	}
}
