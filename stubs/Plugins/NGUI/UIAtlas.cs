// Stand-in for NGUI's UIAtlas (the classic MonoBehaviour kind): a material whose texture holds the
// sprite frames, and the list of frames. A placeholder atlas (no art in the project) starts with a
// material holding a blank 1x1 texture and no frames; a name it does not hold answers a blank frame
// the size of the texture, as the art it stands for is missing.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	Material mMaterial;

	public Material spriteMaterial
	{
		get {
			if (mMaterial == null) {
				mMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
				mMaterial.mainTexture = new Texture2D(1, 1);
			}
			return mMaterial;
		}
		set { mMaterial = value; }
	}

	public Texture texture
	{
		get { return spriteMaterial.mainTexture; }
	}

	public UISpriteData GetSprite(string name)
	{
		foreach (UISpriteData s in spriteList) {
			if (s.name == name) return s;
		}
		Texture tex = texture;
		return new UISpriteData { name = name, width = tex != null ? tex.width : 0, height = tex != null ? tex.height : 0 };
	}

	// Tells the sprites drawn from this atlas that its material or frames changed. Nothing is
	// drawn here, so there is nothing to rebuild.
	public void MarkAsChanged()
	{
	}
}
