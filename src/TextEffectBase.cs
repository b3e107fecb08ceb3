/*
 * In Awake, adds an OutlineHQ and a GradientColor component to the text's object and keeps
 * references to them. Each subclass then configures them in SetTextEffect.
 */
using UnityEngine;
using UnityEngine.UI;
using UiEffect;

[RequireComponent(typeof(Text))]
public abstract class TextEffectBase : MonoBehaviour {

	protected Text text;
	protected GradientColor gradientColor;
	protected Outline outline;

	void Awake() {
		text = GetComponent<Text>();

		outline = gameObject.AddComponent<OutlineHQ>();
		gradientColor = 	gameObject.AddComponent<GradientColor>();

		SetTextEffect();
	}

	protected abstract void SetTextEffect();
}
