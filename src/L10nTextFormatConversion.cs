/*
 * Keeps the text hidden after Awake. A later BindParam call formats the localized template held in
 * the Text with one to three arguments and then shows it. If the text was empty at Awake, OnAwake
 * never runs and the text is never hidden.
 */
using System;

public class L10nTextFormatConversion : L10nTextConversion {
	string textFormat;

	protected override void OnAwake() {
		// 1回目（BindParamが呼ばれるまで）は表示しない
		uiText.enabled = false;
	}

	public void BindParam(Object param) {
		// The format string is whatever uiText.text holds at the moment of the call.
		uiText.text = L10nuGUI.Format(uiText.text, param);
		uiText.enabled = true;
	}

	public void BindParam(Object param1, Object param2) {
		uiText.text = L10nuGUI.Format(uiText.text, param1, param2);
		uiText.enabled = true;
	}

	public void BindParam(Object param1, Object param2, Object param3) {
		uiText.text = L10nuGUI.Format(uiText.text, param1, param2, param3);
		uiText.enabled = true;
	}
}
