/*
 * Returns the game object of each cleared enemy to the prefab pools.
 */
using UnityEngine;

public class EnemyContainer : EnemyContainerBase<EnemyController> {
	protected override void OnDisableImplements ( EnemyController script ) {
		PoolContainer.ReleaseToPrefabPools( script.gameObject );
	}
}
