/*
 * Returns the game object of each cleared event UFO to the prefab pools.
 */
using UnityEngine;

public class EventUFOContainer : EnemyContainerBase<EventUFOBaseController> {
	protected override void OnDisableImplements ( EventUFOBaseController script ) {
		PoolContainer.ReleaseToPrefabPools( script.gameObject );
	}
}
