/*
 * At Awake, sets the Image to the storeLogo entry indexed by User.deviceType, sizes it to that
 * sprite, then removes itself.
 */
using UnityEngine;
using UnityEngine.UI;
using GalmeNo;

[RequireComponent(typeof(Image))]
public class StoreName : MonoBehaviour 
{
	public Sprite[] storeLogo; // 0:App Store 1:Google Play

	// Use this for initialization
	void Awake()
	{
		Image image = GetComponent<Image>();

		image.sprite = storeLogo[User.deviceType];

		// The size comes from the sprite's rect, so each logo keeps its own pixel dimensions.
		image.rectTransform.sizeDelta = new Vector2(image.sprite.rect.width, image.sprite.rect.height);

		Destroy(this);
	}
}
