/*
 * Frees every listed atlas's main texture by giving its material a dummy texture, marking the
 * atlas changed and then unloading the old texture.
 */
using UnityEngine;

public class AtlasCleaner {

  public static void ForceClean()
  {
    Texture2D dummy = Resources.Load<Texture2D>("Sprites/atlas_dummy");

    foreach(string atlas in UIAtlasPathList.pathList)
    {
      GameObject go = Resources.Load<GameObject>(atlas);
      UIAtlas atlasObj = go.GetComponent<UIAtlas>();
      Texture t = atlasObj.spriteMaterial.GetTexture("_MainTex");

      // The swap comes before the unload so the material no longer refers to the texture being
      // released.
      atlasObj.spriteMaterial.SetTexture("_MainTex", dummy);
      atlasObj.MarkAsChanged();

      if (t != null)
      {
        Resources.UnloadAsset(t);
      }
    }
  }
}
