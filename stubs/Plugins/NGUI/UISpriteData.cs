// Stand-in for NGUI's UISpriteData: one sprite frame of an atlas (pixels, y from the texture's top).
public class UISpriteData
{
	public string name = "";
	public int x;
	public int y;
	public int width;
	public int height;
}
