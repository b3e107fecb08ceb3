/*
 * Sets a UILabel's text to textScore or textDistance depending on the cached type; OnAwake caches
 * the label before the base Awake picks a branch.
 */
using UnityEngine;

/// <summary>
/// MutateMode Type変換UILabel版
/// 
/// ミューテイトモードの種類によってUIWidgetのプロパティを変更する
/// </summary>
[RequireComponent(typeof(UILabel))]
public class MutateModeTypeUILabelChanger : MutateModeTypeBase
{

	public string			textScore;
	public string			textDistance;
	
	// 変更対象用
	UILabel					uiText;


	protected override void OnAwake()
	{
		uiText = GetComponent<UILabel>();
	}

	protected override void TypeScore()
	{
		// An empty text leaves the label's prefab text unchanged.
		if(string.IsNullOrEmpty(textScore))
		{
			return;
		}
		
		uiText.text = textScore;
	}

	protected override void TypeDistance()
	{
		if(string.IsNullOrEmpty(textDistance))
		{
			return;
		}
		
		uiText.text = textDistance;
	}

}
