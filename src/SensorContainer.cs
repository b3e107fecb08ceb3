/*
 * Clears the needle of each sensor removed by ClearEnemies.
 */
using UnityEngine;

public class SensorContainer : EnemyContainerBase<SensorController> {
	protected override void OnDisableImplements ( SensorController script ) {
		script.ClearNeedle();
	}
}
