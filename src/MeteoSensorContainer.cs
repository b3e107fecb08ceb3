/*
 * Clears the guide of each meteo sensor removed by ClearEnemies.
 */
using UnityEngine;

public class MeteoSensorContainer : EnemyContainerBase<MeteoSensorController> {
	protected override void OnDisableImplements ( MeteoSensorController script ) {
		script.ClearGuide();
	}
}
