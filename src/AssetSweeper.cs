/*
 * Runs Resources.UnloadUnusedAssets as a coroutine, at most one sweep at a time, and holds it back
 * until GalmeNo.AssetLoader reports no bundle loads or disk-cache downloads in flight.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class AssetSweeper{
	public static bool isRunning { get; private set; }
	public static void UnloadUnusedAssets()
	{
		// A call made while a sweep is pending or running is dropped, not queued.
		if(isRunning){
			return;
		}
		isRunning = true;

		CoroutineProxy.Execution(UnloadCoroutine());
	}

	private static IEnumerator UnloadCoroutine()
	{
		while(GalmeNo.AssetLoader.isRunning == true){
			yield return null;
		}

		yield return Resources.UnloadUnusedAssets();

		isRunning = false;

		yield return null;
	}



	[System.Diagnostics.Conditional("ASSET_SWEEPER_LOGOUT")]
    private static void Logout(object message){}
    [System.Diagnostics.Conditional("ASSET_SWEEPER_LOGOUT")]
    private static void Logout(object message, UnityEngine.Object context){}
}
