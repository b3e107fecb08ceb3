/*
 * Shows the sprite for one item kind and size on the attached Image, either at the sprite's native
 * size or at the size the Image had in Awake. Callers change the item through SetParam, which
 * shows the new sprite right away.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ItemImageChanger : MonoBehaviour {
	[SerializeField]
	private ItemType.Kind itemType;
	private Image image;

	// NativeSize以外での画像サイズは、Awake時のサイズを使う
	private Vector2 imageSize;

	public bool isSetNativeSize = true;

	[SerializeField]
	private ItemImage.Size size = ItemImage.Size.M;

	private void Awake() {
		image = GetComponent<Image>();

		// NativeSizeにする前のサイズを取得
		imageSize = image.rectTransform.sizeDelta;

		// The image stays hidden until a kind other than None has been set.
		image.enabled = false;

		SetImage();
	}

	private void SetImage() {
		if (itemType == ItemType.Kind.None) {
			return;
		}

		image.enabled = true;
		image.sprite = ItemImage.GetSprite(itemType, size);

		if (isSetNativeSize) {
			image.SetNativeSize();
		} else {
			// This restores the Awake size, since an earlier SetNativeSize may have changed
			// sizeDelta.
			image.rectTransform.sizeDelta = imageSize;
		}
	}

	public void SetParam(ItemType.Kind itemType, ItemImage.Size size) {
		this.itemType = itemType;
		this.size = size;

		SetImage();
	}
}
