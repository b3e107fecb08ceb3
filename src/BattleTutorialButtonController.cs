/*
 * Handles the battle tutorial panel's buttons: help opens a help dialog on the panel, and close
 * hides the panel that was looked up in Start.
 */
using UnityEngine;

public class BattleTutorialButtonController : MonoBehaviour {
	private BattleTutorialController btlTutorial;

	// Use this for initialization
	void Start () {
		this.btlTutorial = GameObject.Find("BattleTutorialPanel").GetComponent<BattleTutorialController>();
	}

	public void pushHelpBtn(){
		GameObject BattlePanel = GameObject.Find("BattleTutorialPanel");
		GameObject dialog = DialogController.Open(BattlePanel, "Option/Help", false);
		// NGUI draws panels with a higher depth on top, so depth 11 keeps the help dialog in front
		// of the tutorial panel.
		changeDepth(dialog, 11);
	}

	public void pushCloseBtn(){
		btlTutorial.gameObject.SetActive(false);
	}

	void changeDepth(GameObject obj, int depth)
	{
		obj.GetComponent<UIPanel>().depth = depth;
	}
}
