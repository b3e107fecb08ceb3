/*
 * Lets the player pick the normal or battle tutorial. Normal loads the Tutorial scene at once.
 * Battle sets trigger, which blocks all three buttons, then checks every 0.25 seconds until
 * AtlasLoaderBase.isFinishLoad is true. It then opens Session/Tutorial and sets helpFlg on the
 * BattleTutorialController found under its childName child.
 */
using UnityEngine;
using System.Collections;

public class SelectTutorial : DialogBase
{
	bool trigger = false;
	
	public void OnClickClose ()
	{
		if (trigger) {
			return;
		}
		AudioUtil.RandomPlaySingleVoice (AudioUtil.Words.Close);
		Close (gameObject);
	}

	public void OnClickNormalRun ()
	{
		if (trigger) {
			return;
		}
		SceneLoader.LoadLevel ("Tutorial", false);
	}

	public void OnClickBattleRun ()
	{
		if (trigger) {
			return;
		}
		trigger = true;
		// Stopping before starting ensures only one waiting coroutine runs.
		StopCoroutine ("OpenDialogDelayed");
		StartCoroutine ("OpenDialogDelayed");
	}

	IEnumerator OpenDialogDelayed ()
	{
		var wait = new WaitForSeconds (0.25f);
		while (!AtlasLoaderBase.isFinishLoad) {
			yield return wait;
		}
		DialogController.Open (this.gameObject, "Session/Tutorial", false).transform.FindChild (DialogBase.childName).GetComponent<BattleTutorialController> ().helpFlg = true;
		
		yield return null;
		// trigger is cleared one frame after the tutorial dialog opens, which unblocks the buttons
		// again.
		trigger = false;
	}
}
