/*
 * Adds a click handler to the Button that publishes audioName on the single-SE play topic. When
 * audioType is VOICE, the click plays nothing.
 */
using Kuchen;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class OnClickAudio : MonoBehaviour {
	public enum AudioType {
		SE,
		VOICE,
	}

	public AudioType audioType;
	public string audioName;

	private Button button;

	void Awake() {
		button = GetComponent<Button>();
		button.onClick.AddListener(() => {
			if (audioType == AudioType.VOICE) {
				return;
			}
			this.Publish("Audio.Play.Single.SE", audioName);
		});
	}

	private string GetTopic() {
		switch (audioType) {
		case AudioType.SE:
			return "Audio.Play.Single.SE";
		case AudioType.VOICE:
			return "Audio.Play.Single.VOICE";
		default:
			return "Error.WithMessage";
		}
	}
}
