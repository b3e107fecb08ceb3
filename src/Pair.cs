using UnityEngine;

/// <summary>
/// Pair.
/// </summary>
public struct Pair<T1, T2>
{
	/// <summary>
	/// 1本目.
	/// </summary>
	public T1 first;

	/// <summary>
	/// 2本目.
	/// </summary>
	public T2 second;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public Pair(T1 first, T2 second)
	{
		// A struct, so Set changes only the copy it is called on.
		this.first = first;
		this.second = second;
	}

	/// <summary>
	/// Set the specified first and second.
	/// </summary>
	public void Set(T1 first, T2 second)
	{
		this.first = first;
		this.second = second;
	}
}
