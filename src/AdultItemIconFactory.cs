/*
 * Builds a Unity Sprite from one image in an icon atlas prefab loaded from Resources. Create
 * forwards to CreateAdultIcon, which finds the atlas entry by a two-digit name and turns its
 * rectangle into a texture rectangle.
 */
using UnityEngine;

public class AdultItemIconFactory : MonoBehaviour {

	public AdultItemIconFactory()
	{
	}

	public Sprite Create(int adult_id, int index_atlas, int index_image)
	{
		return this.CreateAdultIcon(adult_id, index_atlas, index_image);
	}

	private Sprite CreateAdultIcon(int adultID, int index_atlas, int index_image)
	{
		GameObject prefab = Resources.Load<GameObject> ("Atlas/Adult/AdultAtlas_" + adultID + "_" + index_atlas + "_Ico");
		UIAtlas atlas = prefab.GetComponent<UIAtlas> ();
		Texture2D texture = (Texture2D)atlas.texture;
		int textureHeight = texture.height;
		// The index is zero-padded to two digits, so 3 looks up "no_03".
		UISpriteData atlasSprite = atlas.GetSprite (string.Format ("no_{0:D2}", index_image));
		// The atlas y is flipped against the texture height: with height 512, y 10 and sprite
		// height 64, the rect starts at 438.
		Rect rect = new Rect (atlasSprite.x, textureHeight - atlasSprite.y - atlasSprite.height, atlasSprite.width, atlasSprite.height);
		Vector2 pivot = Vector2.zero;
		Sprite icon = Sprite.Create (texture, rect, pivot, 30);

		return icon;
	}
}
