/*
 * Shows how many draws remain, read as a string from RefCache; its button starts the next garapon
 * animation and destroys this dialog.
 */
using UnityEngine;

public class GaraponMore : MonoBehaviour
{
	void Awake()
	{
		string ToString = RefCache.Get<string> ("GaraponMore.count.ToString");
		if (string.IsNullOrEmpty (ToString))
            return;

        UILabel label = this.transform.FindChild("BG/Label").GetComponent<UILabel>();
        label.text = L10n.Format("まだひいてないガラポンが {0} 回分あるゾ", ToString);
    }

	public void OnClickButton()
	{
		var controller = GameObject.Find ("GaraponController").GetComponent<GaraponController>();
		controller.StartGaraponAnimation ();
		Destroy (this.gameObject);
	}
}
