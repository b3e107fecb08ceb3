// Stand-in for NGUI's UISprite: a widget showing one frame (spriteName) of an atlas.
public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName = "";

	// The atlas frame this sprite shows, or null without an atlas.
	public UISpriteData GetAtlasSprite()
	{
		return atlas != null ? atlas.GetSprite(spriteName) : null;
	}
}
