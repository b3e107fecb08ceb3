// Stand-in for NGUI's UIButton: its onClick list runs on the message OnClick while the button is
// enabled, with UIButton.current set to it; keeps the state colours and sprite names and shows
// normalSprite / disabledSprite on the UISprite of tweenTarget (or of its own object).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	string mNormalSprite;
	bool mIsEnabled = true;

	UISprite TargetSprite
	{
		get { return (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UISprite>(); }
	}

	public string normalSprite
	{
		get {
			if (mNormalSprite == null) {
				UISprite sp = TargetSprite;
				if (sp != null) mNormalSprite = sp.spriteName;
			}
			return mNormalSprite;
		}
		set {
			mNormalSprite = value;
			if (mIsEnabled) ShowSprite(value);
		}
	}

	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set {
			string normal = normalSprite;
			mIsEnabled = value;
			ShowSprite(value ? normal : disabledSprite);
		}
	}

	void ShowSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return;
		UISprite sp = TargetSprite;
		if (sp != null) sp.spriteName = name;
	}

	void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try {
			EventDelegate.Execute(onClick);
		} finally {
			current = null;
		}
	}
}
