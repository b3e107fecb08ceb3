/*
 * Fills the attached Text with a localized communication-failure title at Awake, then removes this
 * component so the choice runs only once.
 */
using UnityEngine;
using UnityEngine.UI;
using GalmeNo;

[RequireComponent(typeof(Text))]
public class APIErrorTitle : MonoBehaviour 
{
	void Awake()
	{
		Text text = GetComponent<Text> ();

		text.text = GetTitle ();

		// Only this component is destroyed; the Text and its GameObject stay with the title
		// already set.
		Destroy (this);
	}

	string GetTitle()
	{
		switch (Util.L10nLangCode ())
		{
		case LanguageSelectBase.Lang.Ja: return "通信に失敗しました";
		case LanguageSelectBase.Lang.Es: return "Error de comunicación";
		default: return "Data Connection Failure";
		}
	}
}
