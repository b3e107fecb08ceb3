/*
 * Base for disposable helpers: Dispose calls OnDispose once and suppresses finalization, while the
 * finalizer passes false, so OnDispose runs only from an explicit Dispose.
 */
using System;
using UnityEngine;

/// <summary>
/// 生成したUnityオブジェクトを削除する仕組み.
/// 破棄処理が失敗しても強制的に破棄するためこれを継承する.
/// </summary>
public abstract class OnDisposable: IDisposable
{
	/// <summary>
	/// すでに処理済みのフラグ.
	/// </summary>
	bool disposed = false;

	protected OnDisposable()
	{
	}

	public void Dispose()
	{
		DoDispose(true);
		System.GC.SuppressFinalize(this);
	}

	void DoDispose(bool disposing)
	{
		// Repeated Dispose calls do nothing.
		if (this.disposed)
		{
			return;
		}
		if (disposing)
		{
			OnDispose();
		}
		this.disposed = true;
	}

	/// <summary>
	/// 破棄処理実装用関数.
	/// </summary>
	protected virtual void OnDispose()
	{
	}

	~OnDisposable()
	{
		DoDispose(false);
	}
}
