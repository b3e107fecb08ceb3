/*
 * Tracks live scripts of one kind in a list. When ClearEnemies empties the list, subclasses act on
 * each script through OnDisableImplements, while Clear forgets them without calling that hook.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class EnemyContainerBase<T>
	where T : MonoBehaviour
{
	private List<T> container = new List<T>( 64 );
	
	public void Add ( T script ) {
		container.Add( script );
	}

	public void Remove ( T script ) {
		container.Remove( script );
	}

	public void Clear () {
		container.Clear();
	}

	public void ClearEnemies () {
		for ( int i = container.Count - 1; i >= 0; --i ) {
			var script = container[i];
			container[i] = null;
			if ( script != null ) {
				OnDisableImplements( script );
			}
		}
		container.Clear();
	}

	protected virtual void OnDisableImplements ( T script ) {}
}
