// Stand-in for NGUI's UIPopupList: the list of items and the chosen value; choosing a new value
// runs onChange with UIPopupList.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	string mValue;

	public string value
	{
		get { return mValue; }
		set {
			if (mValue == value) return;
			mValue = value;
			UIPopupList old = current;
			current = this;
			try {
				EventDelegate.Execute(onChange);
			} finally {
				current = old;
			}
		}
	}
}
