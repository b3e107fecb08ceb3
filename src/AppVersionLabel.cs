/*
 * Waits until the app version is known, then writes a localized version line into the UILabel on
 * the same GameObject. The stored language preference is parsed as an integer into
 * LanguageSelectBase.Lang. Japanese and Spanish get their own prefix, and a missing preference or
 * any other language falls back to English.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// バージョン表示用ラベルスクリプト
/// </summary>
public class AppVersionLabel : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        StartCoroutine(Execution());
	}

    /// <summary>
    /// バージョン表示開始コルーチン
    /// </summary>
    /// <returns></returns>
    IEnumerator Execution() {
        WaitForSeconds wait = new WaitForSeconds(1f);
        // Because this is a do-while, the first check comes after a one-second wait, even if the
        // version is already set. It then rechecks once per second.
        do
        {
            yield return wait;
        } while (string.IsNullOrEmpty(GameData.appVersion));

        UILabel label = GetComponent<UILabel>();
        if (!GamePlayerPrefs.KeyExists(GamePlayerPrefs.Language))
        {
            label.text = string.Format("Version:{0}", GameData.appVersion);
        }
        else
        {
            // int.Parse throws if the stored preference is not an integer.
            switch ((LanguageSelectBase.Lang)int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.Language)))
            {
                case LanguageSelectBase.Lang.Ja:
                    label.text = string.Format("バージョン：{0}", GameData.appVersion);
                    break;

                case LanguageSelectBase.Lang.Es:
                    label.text = string.Format("Versión:{0}", GameData.appVersion);
                    break;

                default:
                    label.text = string.Format("Version:{0}", GameData.appVersion);
                    break;
            }
        }

        // Only this component is removed, so the label and its text stay.
        Destroy(this);
    }
}
