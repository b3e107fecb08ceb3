/*
 * At Awake, puts a per-language sprite from images into the attached Image and sizes it to that
 * sprite. It then removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class L10nImage : MonoBehaviour 
{
	public Sprite[] images;			// 0:日本語 1:スペイン語 2:英語

	// Use this for initialization
	void Awake()
	{
		Image image = GetComponent<Image>();

		int index = 0;

		switch (Util.L10nLangCode())
		{
		// For example, Es selects images[1], and any language other than Ja or Es selects
		// images[2], so the array needs three entries.
		case LanguageSelectBase.Lang.Ja:
			index = 0;
			break;

		case LanguageSelectBase.Lang.Es:
			index = 1;
			break;

		default:
			index = 2;
			break;
		}

		image.sprite = images[index];
		// The rect is set to the sprite's pixel size so each language's art keeps its own
		// dimensions.
		image.rectTransform.sizeDelta = new Vector2(image.sprite.rect.width, image.sprite.rect.height);

		Destroy(this);
	}
}
