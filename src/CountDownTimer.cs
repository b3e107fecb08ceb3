/*
 * Publishes a per-second countdown toward an end timestamp through one coroutine, which each
 * Refresh cancels and restarts.
 */
using UnityEngine;
using System.Collections;

public class CountDownTimer : DataSource<long> {

	Coroutine coroutine;

	public void Refresh(long endTimeStamp)
	{
		if (coroutine != null) {
			CoroutineProxy.Cancel(coroutine);
		}
		coroutine = CoroutineProxy.Execution(CountDown((int)endTimeStamp));
	}

	IEnumerator CountDown(int endTimeStamp)
	{
		var lastTime = Util.LastTime (endTimeStamp);

		var wait = new WaitForSeconds(1);

		while(lastTime > 0){

			currentValue = lastTime--;

			yield return wait;

			// Re-reads Util.LastTime only when the counter reaches a multiple of 16. For example,
			// after showing 33 it drops to 32 and resyncs.
			if ((lastTime % 16) != 0) {
				continue;
			}
			lastTime = Util.LastTime (endTimeStamp);
		}
		currentValue = 0;
		yield break;
	}
}
