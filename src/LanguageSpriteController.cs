/*
 * Replaces a SpriteRenderer's sprite with the sprite of the same name from a localized asset
 * bundle. The first Update records the current sprite name, starts an async load, and disables the
 * component, so the load is requested once. On success the loaded sprites are stored in RefCache
 * under the bundle name if absent, and the matching one is assigned. On failure the original
 * sprite stays.
 */
using UnityEngine;

public class LanguageSpriteController : MonoBehaviour {

	public string textureName = "GameUIAtlasJP";

	private string spriteName = string.Empty;
	
	private SpriteRenderer spriteRenderer__;
	private SpriteRenderer spriteRenderer {
		get {
			if(spriteRenderer__ == null) {
				spriteRenderer__ = GetComponent<SpriteRenderer>();
			}
			return spriteRenderer__;
		}
	}

	private string baseURL { get { return Config.Get("Url", "AssetBundle"); } }

	private string bundleName { get { return L10n.Get(textureName); } }

	void Update () {

		if(spriteRenderer == null)
			return;

		// The name is captured before loading, because OnSucceed matches against it after the swap
		// target arrives.
		spriteName = spriteRenderer.sprite.name;

		AssetBundleVersion version = GameData.masterData.GetAssetBundleVersion(bundleName);
		Util.AssetBundleLoadAsync( version, OnSucceed, OnFailed );

		this.enabled = false;
	}

	void OnSucceed(AssetBundle bundle, bool fromCache) {
		var sprites = bundle.LoadAssetWithSubAssets<Sprite>(bundleName);
		if(! RefCache.Contains(bundleName)) {
			RefCache.Set(bundleName, sprites);
		}
		spriteRenderer.sprite = sprites.Find(s=>{return spriteName.Equals( s.name );});
	}

	void OnFailed(string errorMessage) {
	}
}
