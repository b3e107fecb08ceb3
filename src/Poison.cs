/*
 * Waits until RunCommon.player and scene exist and the scene is initialized. After 180 seconds it
 * calls player.Damage every 30 seconds until IsDead. Awake starts it and OnDisable stops it by
 * name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Poison : MonoBehaviour {

    void Awake()
    {
        StartCoroutine("Execution");
    }

    void OnDisable()
    {
        StopCoroutine("Execution");
    }

	IEnumerator Execution(){
        yield return new WaitWhile(() => Util.AnyNull(RunCommon.player, RunCommon.scene));
        yield return new WaitUntil(() => RunCommon.scene.initialized);

        var player = RunCommon.player;
		yield return new WaitForSeconds(180);
		var wait = new WaitForSeconds(30);
		while (!player.IsDead()) {
			yield return wait;
			player.Damage();
		}
	}
}
