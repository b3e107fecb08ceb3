/*
 * Destroys a set of Unity objects when disposed; a null array or null entries are skipped, and the
 * base class makes this happen at most once and only from Dispose.
 */
using UnityEngine;

/// <summary>
/// 複数のオブジェクトをDestroyをするための汎用クラス.
/// </summary>
public class ObjectDisposer : OnDisposable
{
	Object[] objects;

	public ObjectDisposer(params Object[] objects)
	{
		this.objects = objects;
	}

	protected override void OnDispose()
	{
		if (this.objects == null)
        {
            return;
        }
		foreach (var o in this.objects)
		{
			if (o == null)
            {
                continue;
            }
			Object.Destroy(o);
		}
	}
}
