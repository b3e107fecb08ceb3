/*
 * Abstract movement strategy that holds a position and a completion flag, which subclasses drive
 * through Awake and Update.
 */
using UnityEngine;

public abstract class UFOMoveTypeBase
{
	// 座標.
	public Vector3 position {	get; protected set; }

	// 移動が完了したか.
	public bool completed {	get; protected set; }

	// コンストラクタ
	protected UFOMoveTypeBase()
	{
	}

	public virtual void Awake()
	{
	}

	public virtual void Update()
	{
	}
}
