/*
 * Applies an ImageInfo to this object's Image. An empty bundle name means the sprite is taken
 * synchronously from Resources by texture path and sprite name. Otherwise the request is handed to
 * the ImageLoader on the same object.
 */
using System.Linq;
using GalmeNo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画像ローダー
/// </summary>
public class ImageInfoLoader : MonoBehaviour
{
    /// <summary>
    /// Image
    /// </summary>
    private ImageLoader imageLoader;

    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        imageLoader = GetComponent<ImageLoader>();
    }

    /// <summary>
    /// 読み込み
    /// </summary>
    /// <param name="info"></param>
    public void Load(ImageInfo info)
    {
        if (string.IsNullOrEmpty(info.assetBundleName))
        {
            var sprite = Resources.LoadAll<Sprite>(info.textureName).ToList().Find(s => info.spriteName.Equals(s.name));
            if (sprite == null)
            {
                return;
            }

            var image = GetComponent<Image>();
            image.sprite = sprite;
            image.SetNativeSize();
            image.enabled = true;
            // Removing the ImageLoader stops it from later hiding or replacing this sprite, and
            // its OnDestroy publishes SceneLoader.Start.
            Destroy(this.imageLoader);
        }
        else
        {
            imageLoader.LoadAsync(info.assetBundleName, info.textureName, info.spriteName);
        }
    }
}
