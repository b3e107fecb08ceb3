/*
 * Shows one of five rarity sprites on the attached Image, hiding it from Awake until SetRare
 * receives a known rarity. The int overload casts to the rarity enum so callers can pass stored
 * numeric values.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// レアリティによって画像を切り替え
/// </summary>
[RequireComponent(typeof(Image))]
public class ImageChangerByRare : MonoBehaviour
{
    /// <summary>
    /// レアリティ画像（N）
    /// </summary>
    public Sprite spirteRareN;

    /// <summary>
    /// レアリティ画像（R）
    /// </summary>
    public Sprite spirteRareR;

    /// <summary>
    /// レアリティ画像（SR）
    /// </summary>
    public Sprite spirteRareSR;

    /// <summary>
    /// レアリティ画像（SSR）
    /// </summary>
    public Sprite spirteRareSSR;

    /// <summary>
    /// レアリティ画像（SP）
    /// </summary>
    public Sprite spirteRareSP;

    /// <summary>
    /// 対象画像
    /// </summary>
    private Image image;

    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        image = this.GetComponent<Image>();

        // Hidden first so no placeholder sprite shows before a rarity is set.
        image.enabled = false;
    }

    /// <summary>
    /// レア段設定
    /// </summary>
    /// <param name="rare"></param>
    public void SetRare(CosplayBase.Rare rare)
    {
        switch (rare)
        {
            case CosplayBase.Rare.N:
                image.sprite = this.spirteRareN;
                break;

            case CosplayBase.Rare.R:
                image.sprite = this.spirteRareR;
                break;

            case CosplayBase.Rare.SR:
                image.sprite = this.spirteRareSR;
                break;

            case CosplayBase.Rare.SSR:
                image.sprite = this.spirteRareSSR;
                break;

            case CosplayBase.Rare.SP:
                image.sprite = this.spirteRareSP;
                break;

            // An unknown rarity returns without touching the Image, so it keeps its previous
            // sprite and visibility.
            default:
                return;
        }

        image.enabled = true;
        // Resizes the rect to the chosen sprite's pixel size, so rarity images of different sizes
        // keep their proportions.
        image.SetNativeSize();
    }

    /// <summary>
    /// レアリティ設定
    /// </summary>
    /// <param name="rare"></param>
    public void SetRare(int rare)
    {
        // An int with no matching enum member reaches the default branch and is ignored.
        SetRare((CosplayBase.Rare)rare);
    }
}
