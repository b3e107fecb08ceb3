/*
 * Gives the text a fixed effect: a gradient from pale yellow at the top to orange at the bottom,
 * plus a dark brown outline.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextEffectGradation : TextEffectBase
{
	protected override void SetTextEffect()
	{
		Text text = GetComponent<Text>();

		// The base color is pure white, so the text itself adds no tint on top of the gradient
		// colors.
		text.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

		gradientColor.colorTop		= new Color(1.0f, 252.0f / 255.0f, 158.0f / 255.0f, 1.0f);
		gradientColor.colorBottom	= new Color(242.0f / 255.0f, 154.0f / 255.0f, 0.0f, 1.0f);

		outline.effectColor	   = new Color(108.0f / 255.0f, 54.0f / 255.0f, 0.0f, 1.0f);
		// The outline is offset 2 units right and 2 units down.
		outline.effectDistance = new Vector2(2.0f, -2.0f);
	}
}
