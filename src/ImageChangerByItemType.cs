using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 種別によって画像を切り替え
/// </summary>
[RequireComponent(typeof(Image))]
public class ImageChangerByItemType : MonoBehaviour
{
    /// <summary>
    /// 種別画像（カバン）
    /// </summary>
    public Sprite itemTypeBag;

    /// <summary>
    /// 種別画像（メダル）
    /// </summary>
    public Sprite itemTypeMedal;

    /// <summary>
    /// 種別画像（コイン）
    /// </summary>
    public Sprite itemTypeCoin;

    /// <summary>
    /// イメージ
    /// </summary>
    private Image image;

    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        image = GetComponent<Image>();

        // Hidden until a known kind is set, so no empty or stale sprite shows.
        image.enabled = false;
    }

    /// <summary>
    /// 種別設定
    /// </summary>
    /// <param name="itemKind"></param>
    public void SetItemType(ItemType.Kind itemKind)
    {
        switch (itemKind)
        {
            case ItemType.Kind.Bag:
                image.sprite = itemTypeBag;
                break;

            case ItemType.Kind.Medal:
                image.sprite = itemTypeMedal;
                break;

            case ItemType.Kind.GoldBall:
                image.sprite = itemTypeCoin;
                break;

            // Other kinds return early and leave the image as it was: hidden at first, or showing
            // the previous sprite.
            default:
                return;
        }

        image.enabled = true;
    }

    /// <summary>
    /// 種別設定
    /// </summary>
    /// <param name="itemType"></param>
    public void SetItemType(int itemType)
    {
        // The int is cast without a range check; undefined values fall into the default case.
        SetItemType((ItemType.Kind)itemType);
    }
}
