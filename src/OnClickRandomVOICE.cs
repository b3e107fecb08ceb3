/*
 * On each click, asks AudioUtil for a voice name for wordType and publishes it on the single-SE
 * play topic. A null or empty name is skipped.
 */
using Kuchen;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class OnClickRandomVOICE : MonoBehaviour {
	public AudioUtil.Words wordType;

	private Button button;

	void Awake() {
		button = GetComponent<Button>();
		button.onClick.AddListener(() => {
			var audioName = AudioUtil.GetSingleVoiceName(wordType);
			if (string.IsNullOrEmpty(audioName)) {
				return;
			}
			this.Publish("Audio.Play.Single.SE", audioName);
		});
	}
}
