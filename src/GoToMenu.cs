/*
 * End-of-tutorial trigger: any collider entering starts a one-second white fade-in on the
 * RunUICamera's Board. From then on, Update hides the TapAnimation hand each frame and, once the
 * fade has finished, restores sound-effect volume and loads a scene.
 */
using UnityEngine;

public class GoToMenu : MonoBehaviour {

	private bool trigger;
	private FadeController fade;
	private GameObject hand;

    void Start() {
        fade = GameObject.Find("RunUICamera").transform.Find("Board").GetComponent<FadeController>();
    }

	void Update () {
        if (trigger == false) { return; }

		if (!hand)
			hand = GameObject.Find("TapAnimation");
		if (hand)
			hand.SetActive (false);

		if (fade.IsFinishFadeIn()) {
			AudioPlayer.volumeSE = 1.0f;
			// A missing MenuAccession key counts as false. For example, no entry loads Download
			// and a stored "True" loads Menu.
			bool menuAccession = false;
			if(GameData.userData.additionalStore.ContainsKey(Api.AdditionalStoreKey.MenuAccession)){
				menuAccession = bool.Parse(GameData.userData.additionalStore[Api.AdditionalStoreKey.MenuAccession].ToString());
			}
			if(menuAccession == false){
				SceneLoader.LoadLevel("Download", false);
			} else {
				SceneLoader.LoadLevel("Menu", false);
			}
		}
	}

	/// <summary>
	/// Unlike the other tutorial triggers, this one does not check the Player tag.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other) {
		if (!trigger) {
			fade.color = Color.white;
			fade.duration = 1f;
			fade.SetInactive ();
			fade.FadeIn ();
			trigger = true;
		}
	}
	
}
