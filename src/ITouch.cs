using UnityEngine;

// タッチ系
public interface ITouch
{
	/// <summary>
	/// タッチ処理
	/// </summary>
	/// <returns></returns>
	bool IsTouch(out Vector2 position);
}
