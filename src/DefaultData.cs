/// <summary>
/// Shared constants of the character lists.
/// </summary>
public static class DefaultData
{
	/// <summary>
	/// Rarity grades, numbered as the masters' rare column (as CosplayBase.Rare).
	/// </summary>
	public enum Rare
	{
		Normal = 1,
		Rare = 2,
		SRare = 3,
		SSRare = 4,
		Special = 9,
	}
}
