using UnityEngine;

/// <summary>
/// アプリのバージョン (bundle version).
/// </summary>
public static class BundleVersion
{
	public static string getBundleVersion {
		get { return Application.version; }
	}
}
