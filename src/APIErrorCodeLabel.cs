/*
 * Sets the attached Text to an error-code label at Awake, picked by the language from
 * Util.L10nLangCode: Japanese, Spanish or English.
 */
using UnityEngine;
using UnityEngine.UI;
using GalmeNo;

[RequireComponent(typeof(Text))]
public class APIErrorCodeLabel : MonoBehaviour 
{
	void Awake()
	{
		Text text = GetComponent<Text> ();

		text.text = GetLabel ();
	}

	string GetLabel()
	{
		switch (Util.L10nLangCode ())
		{
		case LanguageSelectBase.Lang.Ja: return "エラーコード：";
		case LanguageSelectBase.Lang.Es: return "Codigo de error:";
		// English is the fallback for every language other than Ja and Es.
		default: return "Error code:";
		}
	}
}
