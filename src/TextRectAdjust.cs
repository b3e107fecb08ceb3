/*
 * Resizes the Text's RectTransform to its preferred width, height or both, chosen by
 * defaultAdjustType at Awake. Adjust can be called again after the text changes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextRectAdjust : MonoBehaviour
{
	public enum AdjustType
	{
		None = 0,
		Size = 1,
		Width = 2,
		Height = 3
	}

	public AdjustType defaultAdjustType;

	Text textAdjust;

	// Use this for initialization
	void Awake ()
	{
		textAdjust = this.GetComponent<Text>();
		Adjust (defaultAdjustType);
	}
	
	public void Adjust (AdjustType adjustType)
	{
		// None has no case, so it leaves the rect as it is.
		switch (adjustType)
		{
		case AdjustType.Size:
			AdjustSize();
			break;
			
		case AdjustType.Width:
			AdjustWidth();
			break;
			
		case AdjustType.Height:
			AdjustHeight();
			break;
		}
	}
	
	void AdjustSize ()
	{
		// For example, a preferred size of 240×36 makes sizeDelta exactly 240×36.
		textAdjust.rectTransform.sizeDelta = new Vector2 (textAdjust.preferredWidth, textAdjust.preferredHeight);
	}
	
	void AdjustWidth ()
	{
		// Only the width changes; the current height is kept.
		textAdjust.rectTransform.sizeDelta = new Vector2 (textAdjust.preferredWidth, textAdjust.rectTransform.sizeDelta.y);
	}
	
	void AdjustHeight ()
	{
		// Only the height changes; the current width is kept.
		textAdjust.rectTransform.sizeDelta = new Vector2 (textAdjust.rectTransform.sizeDelta.x, textAdjust.preferredHeight);
	}
}
