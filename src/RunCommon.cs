/*
 * Gives static, lazily cached access to the run scene's main controllers. Each is looked up
 * through RefCache by a fixed key on first use and reused after that, and Clear drops every cache
 * so the next access looks it up again.
 */
using UnityEngine;

public class RunCommon
{
	public static RunSceneController scene { get { return GetCache<RunSceneController>(ref scene__, "RunSceneController"); } }
	public static CameraController camera { get { return GetCache<CameraController>(ref camera__, "CameraController"); } }
	public static PlayerController player { get { return GetCache<PlayerController>(ref player__, "PlayerController"); } }
	public static GroundController ground { get { return GetCache<GroundController>(ref ground__, "GroundController"); } }
	public static TouchController touch { get { return GetCache<TouchController>(ref touch__, "TouchController"); } }

	public static void Clear()
	{
		scene__ = null;
		camera__ = null;
		player__ = null;
		ground__ = null;
		touch__ = null;
	}

	static RunSceneController scene__ = null;
	static CameraController camera__ = null;
	static PlayerController player__ = null;
	static GroundController ground__ = null;
	static TouchController touch__ = null;

	/// <summary>
	/// Unity's null check is also true for a destroyed object, so a cached reference to one is
	/// replaced by a fresh lookup.
	/// </summary>
	static T GetCache<T>(ref T cacheVariables, string key) where T : Object
	{
		if (cacheVariables == null)
			cacheVariables = RefCache.Get<T>(key);
		return cacheVariables;
	}
}
