/*
 * In Awake, uses the Text's current content as a key and replaces it with the localized string.
 * Empty text is left alone. Subclasses can change what Awake does by overriding OnAwake.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class L10nTextConversion : MonoBehaviour {
	protected Text uiText;

	private void Awake() {
		uiText = GetComponent<Text>();

		// 空白テキストならスキップ
		if (string.IsNullOrEmpty(uiText.text)) {
			return;
		}

		OnAwake();
	}

	protected virtual void OnAwake() {
		TextConvertion();
	}

	protected void TextConvertion() {
		uiText.text = L10nuGUI.Get(uiText.text);
	}
}
