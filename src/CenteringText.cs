/*
 * Moves this object left by half the label's printed width plus offsetX; for example, width 200
 * with offsetX 0 gives x = -100.
 */
using UnityEngine;

public class CenteringText : MonoBehaviour
{
	public UILabel uiLabel;
	public float offsetX;

	public void Refresh() {
		gameObject.SetActive(false);
		float textSize = uiLabel.printedSize.x;
		textSize = (textSize + offsetX) * 0.5f;
		transform.localPosition = new Vector3(textSize * -1, 0f, 0f);
		gameObject.SetActive(true);
	}
}
