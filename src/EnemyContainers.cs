/*
 * A static registry whose Add and Remove overloads route each controller type to its own
 * container. ClearEnemies runs every container's cleanup hook, which releases enemies and UFOs to
 * the pools and clears sensor needles and meteo guides; Clear only forgets the entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyContainers {

	private static EnemyContainer enemies = new EnemyContainer();
	private static SensorContainer sensors = new SensorContainer();
	private static MeteoSensorContainer meteoSensors = new MeteoSensorContainer();
	private static EventUFOContainer eventUFOs = new EventUFOContainer();


	public static void Add ( EnemyController script ) { enemies.Add( script ); }
	public static void Add ( SensorController script ) { sensors.Add( script ); }
	public static void Add ( MeteoSensorController script ) { meteoSensors.Add( script ); }
	public static void Add ( EventUFOBaseController script ) { eventUFOs.Add( script ); }

	public static void Remove ( EnemyController script ) { enemies.Remove( script ); }
	public static void Remove ( SensorController script ) { sensors.Remove( script ); }
	public static void Remove ( MeteoSensorController script ) { meteoSensors.Remove( script ); }
	public static void Remove ( EventUFOBaseController script ) { eventUFOs.Remove( script ); }

	public static void Clear () {
		enemies.Clear();
		sensors.Clear();
		meteoSensors.Clear();
		eventUFOs.Clear();
	}

	public static void ClearEnemies () {
		enemies.ClearEnemies();
		sensors.ClearEnemies();
		meteoSensors.ClearEnemies();
		eventUFOs.ClearEnemies();
	}

	/// <summary>
	/// Same as ClearEnemies, but event UFOs stay registered and untouched.
	/// </summary>
	public static void ClearEnemiesWithoutUFO () {
		enemies.ClearEnemies();
		sensors.ClearEnemies();
		meteoSensors.ClearEnemies();
	}
}
