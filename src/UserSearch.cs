/*
 * Sets the search box label to a localized search hint.
 */
using UnityEngine;
public class UserSearch : MonoBehaviour {
	
	void Awake () {
		var trans 	= transform.FindChild("InputSearch/Label");
		var label 	= trans.GetComponent<UILabel>();
		label.text  = L10n.Get("名前かプレイヤーIDで検索");
	}
}
