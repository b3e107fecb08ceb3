/*
 * Turns an item kind and a display size into a sprite from a resource atlas. Instance picks a
 * small class per kind, and each class names the atlas path and one sprite name for each size.
 * GetSprite loads every sprite under that path and returns the one whose name matches the chosen
 * size. Some kinds reuse one sprite name for several sizes.
 */
using UnityEngine;

public class ItemImage {
	public enum Size {
		Icon = 1,
		M    = 2,
		L    = 3,
		XL   = 4,
	}

	private class ImageItemBag : IImageItem {
		public string TexturePath() {
			return "Atlas/Item";
		}

		public string SpriteNameIcon() {
			return "itemico_bag";
		}

		public string SpriteNameM() {
			return "bag_on";
		}

		public string SpriteNameL() {
			return "bag_xl";
		}

		public string SpriteNameXL() {
			return "bag_xl";
		}
	}

	private class ImageItemMedal : IImageItem {
		public string TexturePath() {
			return "Atlas/Item";
		}

		public string SpriteNameIcon() {
			return "itemico_medal";
		}

		public string SpriteNameM() {
			return "medal_m";
		}

		public string SpriteNameL() {
			return "medal_l";
		}

		public string SpriteNameXL() {
			return "medal_xl";
		}
	}

	private class ImageItemCoin : IImageItem {
		public string TexturePath() {
			return "Atlas/Item";
		}

		public string SpriteNameIcon() {
			return "itemico_gball";
		}

		public string SpriteNameM() {
			return "gball_m";
		}

		public string SpriteNameL() {
			return "gball_l";
		}

		public string SpriteNameXL() {
			return "gball_xl";
		}
	}

	private class ImageItemTension : IImageItem {
		public string TexturePath() {
			return "Atlas/Item";
		}

		public string SpriteNameIcon() {
			return "itemico_misae";
		}

		public string SpriteNameM() {
			return "itemico_misae";
		}

		public string SpriteNameL() {
			return "item_misae_l";
		}

		public string SpriteNameXL() {
			return "item_misae_l";
		}
	}

	private class ImageItemUFO : IImageItem {
		public string TexturePath() {
			return "Atlas/Item";
		}

		public string SpriteNameIcon() {
			return "itemico_ufo";
		}

		public string SpriteNameM() {
			return "itemico_ufo";
		}

		public string SpriteNameL() {
			return "itemico_ufo";
		}

		public string SpriteNameXL() {
			return "itemico_ufo";
		}
	}

	private interface IImageItem {
		string TexturePath();
		string SpriteNameIcon();
		string SpriteNameM();
		string SpriteNameL();
		string SpriteNameXL();
	}

	/// <summary>
	/// Any kind other than GoldBall, Medal, Tension or UfoPoint, None included, falls back to the
	/// bag images.
	/// </summary>
	private static IImageItem Instance(ItemType.Kind kind) {
		switch (kind) {
		case ItemType.Kind.GoldBall:
			return new ImageItemCoin();
		case ItemType.Kind.Medal:
			return new ImageItemMedal();
		case ItemType.Kind.Tension:
			return new ImageItemTension();
		case ItemType.Kind.UfoPoint:
			return new ImageItemUFO();
		default:
			return new ImageItemBag();
		}
	}

	public static Sprite GetSprite(ItemType.Kind kind, Size size) {
		var instance = Instance(kind);
		// All sprites under the path are loaded again on every call, because nothing here is
		// cached.
		Sprite[] sprites = Resources.LoadAll<Sprite>(instance.TexturePath());

		string spriteName;
		switch (size) {
		case Size.Icon:
		spriteName = instance.SpriteNameIcon();
		break;
		case Size.L:
		spriteName = instance.SpriteNameL();
		break;
		case Size.XL:
		spriteName = instance.SpriteNameXL();
		break;
		// Size.M and any value outside the enum both choose the M sprite.
		default:
		spriteName = instance.SpriteNameM();
		break;
		}

		// The name must match exactly. For GoldBall at XL it looks for "gball_xl".
		return sprites.Find(s => s.name.Equals(spriteName));
	}
}
