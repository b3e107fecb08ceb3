/*
 * Applies per-scene startup settings for multi-touch and target frame rate. If no GameData object
 * exists, it loads Title and disables itself instead.
 */
using UnityEngine;

public class SceneCommonController : MonoBehaviour {
	public bool isMultiTouch = false;
	public int framerate = 30;

	void Awake() {
        GameObject obj = GameObject.Find("GameData");
		if (obj == null) {
			// 通常このエラーは発生しない。PCではF5からのキー操作Nullのため念を入れて。
			SceneLoader.LoadLevel("Title");
			this.enabled = false;
			return;
		}

		Input.multiTouchEnabled = isMultiTouch;
		Application.targetFrameRate = framerate;
	}
}
