/*
 * Gives static access to the scene's two background SpriteRenderers. Awake stores this object, and
 * the renderers are found lazily under the children "BackgroundLayer0" and "BackgroundLayer1".
 * Main and fire sprite sets are stored by the Set methods and shown by ChangeToMain and
 * ChangeToFire. OnDestroy clears all static state so a later instance starts fresh.
 */
using UnityEngine;

public class BackgroundSpriteController : MonoBehaviour {
	private static GameObject self;
	private static Sprite[] mainSprites;
	private static Sprite[] fireSprites;
	private static SpriteRenderer background__;
	private static SpriteRenderer frontend__;

	private static SpriteRenderer background {
		get {
			// A renderer is cached only once it has been found, so a failed lookup is retried on
			// the next access.
			if (background__ == null && self != null) {
				Transform layer0 = self.transform.Find ("BackgroundLayer0");
				if (layer0 != null) {
					background__ = layer0.GetComponent<SpriteRenderer> ();
				}
			}
			return background__;
		}
	}
	private static SpriteRenderer frontend {
		get {
			if (frontend__ == null && self != null) {
				Transform layer1 = self.transform.Find ("BackgroundLayer1");
				if (layer1 != null) {
					frontend__ = layer1.GetComponent<SpriteRenderer> ();
				}
			}
			return frontend__;
		}
	}

	void Awake() {
		self = gameObject;
	}

	void OnDestroy() {
		ClearReference ();
	}
	
	public static void SetMainSprites(Sprite layer0, Sprite layer1, Sprite layer1_mask) {
		mainSprites = CreateSprites (layer0, layer1, layer1_mask);
	}

	public static void SetFireSprites(Sprite layer0, Sprite layer1, Sprite layer1_mask) {
		fireSprites = CreateSprites (layer0, layer1, layer1_mask);
	}

	public static void ChangeToMain() {
		ChangeSprites (mainSprites);
	}

	public static void ChangeToFire() {
		ChangeSprites (fireSprites);
	}

	private static Sprite[] CreateSprites(Sprite layer0, Sprite layer1, Sprite layer1_mask) {
		// 繰り返して表示するため、WrapModeをRepeatにする
		Sprite[] sprites = new Sprite[]{ layer0, layer1, layer1_mask };
		for (int i = 0; i < sprites.Length; ++i) {
			// All three sprites must be non-null. The wrap mode is set on the texture, so every
			// sprite that shares that texture is affected.
			sprites [i].texture.wrapMode = TextureWrapMode.Repeat;
		}
		return sprites;
	}
	
	private static void ChangeSprites(Sprite[] sprites) {
		if (background == null) {
			return;
		}
		if (frontend == null) {
			return;
		}
		// A missing renderer or an unset sprite set makes the switch do nothing.
		if (sprites == null) {
			return;
		}
		
		background.sprite = sprites [0];
		frontend.sprite = sprites [1];
		// Index 2 is the mask, which goes to the front material's "_MaskTex"; reading .material
		// gives that renderer its own material instance.
		frontend.material.SetTexture ("_MaskTex", sprites [2].texture);
	}

	private static void ClearReference() {
		self = null;
		mainSprites = null;
		fireSprites = null;
		background__ = null;
		frontend__ = null;
	}
}
