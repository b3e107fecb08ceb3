// Stand-in for NGUI's UIToggle: an on/off state; a change runs onChange with UIToggle.current set.
// The message OnClick flips it.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mValue;

	public bool value
	{
		get { return mValue; }
		set {
			if (mValue == value) return;
			mValue = value;
			UIToggle old = current;
			current = this;
			try {
				EventDelegate.Execute(onChange);
			} finally {
				current = old;
			}
		}
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}
}
