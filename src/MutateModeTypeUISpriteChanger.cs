/*
 * Sets a UISprite's sprite name to spriteNameScore or spriteNameDistance depending on the cached
 * type; OnAwake caches the sprite before the base Awake chooses.
 */
using UnityEngine;

/// <summary>
/// MutateMode Type変換UISprite版
/// 
/// ミューテイトモードの種類によってUIWidgetのプロパティを変更する
/// </summary>
[RequireComponent(typeof(UISprite))]
public class MutateModeTypeUISpriteChanger : MutateModeTypeBase
{
	
	public string			spriteNameScore;
	public string			spriteNameDistance;


	// 変更対象用
	UISprite					uiSprite;
	
	
	protected override void OnAwake()
	{
		uiSprite = GetComponent<UISprite>();
	}

	protected override void TypeScore ()
	{
		// An empty name keeps the sprite that was set in the prefab.
		if(string.IsNullOrEmpty(spriteNameScore))
		{
			return;
		}
		
		uiSprite.spriteName = spriteNameScore;
	}

	protected override void TypeDistance()
	{
		if(string.IsNullOrEmpty(spriteNameDistance))
		{
			return;
		}
		
		uiSprite.spriteName = spriteNameDistance;
	}
	
}
