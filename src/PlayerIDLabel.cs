/*
 * Waits until a nonzero player ID is known, then writes it into the UILabel on the same GameObject
 * with a label in the preferred language. If no language preference is stored, or it holds a
 * language other than Japanese or Spanish, the English label is used. The component then removes
 * itself.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// プレイヤーID表示用のラベルを制御する。
/// </summary>
public class PlayerIDLabel : MonoBehaviour {
	
	// Use this for initialization
	void Awake () {
        StartCoroutine(Execution());
	}

    /// <summary>
    /// プレイヤーID表示を開始するコルーチン
    /// </summary>
    /// <returns></returns>
    IEnumerator Execution() {
        WaitForSeconds wait = new WaitForSeconds(1f);
        // The do-while waits one second before the first check and then polls once per second. A
        // player ID of 0 counts as not yet known.
        do
        {
            yield return wait;
        } while (GameData.appPlayerId == 0);

        UILabel label = GetComponent<UILabel>();
        if (!GamePlayerPrefs.KeyExists(GamePlayerPrefs.Language))
        {
            label.text = string.Format("Player ID:{0}", GameData.appPlayerId);
        }
        else
        {
            switch ((LanguageSelectBase.Lang)int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.Language)))
            {
                case LanguageSelectBase.Lang.Ja:
                    label.text = string.Format("プレイヤーID：{0}", GameData.appPlayerId);
                    break;

                case LanguageSelectBase.Lang.Es:
                    label.text = string.Format("ID de jugador:{0}", GameData.appPlayerId);
                    break;

                default:
                    label.text = string.Format("Player ID:{0}", GameData.appPlayerId);
                    break;
            }
        }

        // This removes only the component, not the label.
        Destroy(this);
    }
}
