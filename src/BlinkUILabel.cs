/*
 * Sets the attached UILabel's alpha every frame to sin(time × blinkSpeed), so it keeps fading in
 * and out; blinkSpeed scales the rate.
 */
using UnityEngine;

public class BlinkUILabel : MonoBehaviour
{
	public float blinkSpeed = 4.0f;
	UILabel blinkTarget;

	void Start() {
		blinkTarget = gameObject.GetComponent<UILabel>();
	}

	void Update() {
		blinkTarget.alpha = Mathf.Sin(Time.time * blinkSpeed);
	}
}
