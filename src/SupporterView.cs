/*
 * Shows a supporter's text and sprite with a one-frame delay: SetViewData stores the values and
 * raises a flag, and the next Update applies them to the label and sprite found in Start, then
 * clears the flag.
 */
using UnityEngine;

public class SupporterView : MonoBehaviour
{
	bool viewChange = false;

	string viewText;
	string viewSpriteName;

	private UILabel supporterText;
	private UISprite supporterImage;
	
	void Start()
	{
		supporterText = gameObject.transform.FindChild("TextBG/Text").GetComponent<UILabel>();
		supporterImage = gameObject.transform.FindChild("SupporterImage").GetComponent<UISprite>();
	}
	
	void Update()
	{
		if(viewChange)
		{
			Display();
			viewChange = false;
		}
	}
	
	
	///<summary>
	/// 表示
	///</summary>
	void Display()
	{
		supporterText.text = viewText;
		if(viewSpriteName != null)
		{
			supporterImage.spriteName = viewSpriteName;
		}
	}
	
	///<summary>
	/// ビューデータをセットする
	///</summary>
	public void SetViewData(string text,string spriteName=null)
	{
		viewText = text;
		// A null sprite name keeps the sprite that was last set.
		if(spriteName!=null)
		{
			viewSpriteName = spriteName;
		}
		viewChange = true;
	}
}
