using UnityEngine;

public static class AssetBundleExtensions
{
	/// <summary>
	/// The bundle's main asset (its first asset) as T; null when the bundle is empty or that asset is
	/// not a T.
	/// </summary>
	public static T GetMainAsset<T>(this AssetBundle bundle) where T : Object
	{
		var names = bundle.GetAllAssetNames();
		if (names == null || names.Length == 0) return null;
		return bundle.LoadAsset<T>(names[0]);
	}
}
