/*
 * Each SetRare call destroys the previously instantiated icon base prefab. It then instantiates
 * the prefab named for the new rarity from Resources and parents it under this object.
 */
using UnityEngine;

/// <summary>
/// アイコン下地のレアリティによってプレハブを切り替え
/// </summary>
public class ImageIconRareChanger : MonoBehaviour
{
    private GameObject loadObject = null;
    private string basePrefabPath = "Prefab/ImageParts/ImageIconRare";

    /// <summary>
    /// レアリティ設定
    /// </summary>
    /// <param name="rare"></param>
    public void SetRare(CosplayBase.Rare rare)
    {
        // Cleared before the rarity check, so an unknown rarity leaves no icon base at all.
        this.PreSet();
        string rare_string;
        switch (rare)
        {
            case CosplayBase.Rare.N:
                rare_string = "ImageIconRareN";
                break;

            case CosplayBase.Rare.R:
                rare_string = "ImageIconRareR";
                break;

            case CosplayBase.Rare.SR:
                rare_string = "ImageIconRareSR";
                break;

            case CosplayBase.Rare.SSR:
                rare_string = "ImageIconRareSSR";
                break;

            case CosplayBase.Rare.SP:
                rare_string = "ImageIconRareSP";
                break;

            default:
                return;
        }
        
        
        // For example, Rare.SSR loads Prefab/ImageParts/ImageIconRare/ImageIconRareSSR; SetParent
        // with false keeps the prefab's local transform.
        this.loadObject = Instantiate(Resources.Load<GameObject>(string.Format("{0}/{1}",basePrefabPath,rare_string)));
        this.loadObject.transform.SetParent(this.gameObject.transform ,false);
    }

    /// <summary>
    /// プレハブのレアリティ設定
    /// </summary>
    /// <param name="rare"></param>
    public void SetRare(int rare)
    {
        // Ints with no matching rarity are ignored after the old icon has been removed.
        SetRare((CosplayBase.Rare)rare);
    }

    private void PreSet()
    {
        if(this.loadObject != null)
        {
            Destroy(this.loadObject);
        }
    }
}
