/*
 * Cancels the parent's vertical local position each LateUpdate so the background stays still while
 * the dialog moves. It disables itself once y has been zero for one second in total.
 */
using UnityEngine;

/// <summary>
/// ダイアログの背景コンポーネント
/// </summary>
public class DialogBG : MonoBehaviour
{
	Vector3 pos;
	float disabledInterval;

	void Start ()
	{
		pos = new Vector3(0.0f, 0.1f, 0.0f);
		disabledInterval = 0.0f;
	}
	
	void LateUpdate ()
	{
		pos.y = transform.parent.transform.localPosition.y * -1;
		transform.localPosition = pos;

		if (pos.y == 0.0f) {
			disabledInterval += Time.deltaTime;
			if (disabledInterval >= 1.0f) {
				this.enabled = false;
			}
		}
	}
}
