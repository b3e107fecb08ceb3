/*
 * Shows a category title by instantiating a prefab from Resources under this object, replacing any
 * previously created one. Each call first destroys the old instance, then builds the path from
 * basePrefabPath and a per-category prefab name.
 */
using UnityEngine;

/// <summary>
/// 種別によってプレハブを切り替え
/// </summary>
public class ImageEffectCategoryTitleChanger : MonoBehaviour
{
    private GameObject loadObject = null;
    private string basePrefabPath = "Prefab/ImageParts/ImageEffectCategoryTitle";

    /// <summary>
    /// カテゴリー設定
    /// </summary>
    /// <param name="category"></param>
    public void SetCategory(EffectView.Category category)
    {
        // Runs before the category check, so an unknown category removes the current title and
        // shows nothing.
        this.PreSet();
        string category_string;
        switch (category)
        {
            case EffectView.Category.Special:
                category_string = "ImageEffectCategoryTitleSpecial";
                break;

            case EffectView.Category.Probability:
                category_string = "ImageEffectCategoryTitleProbability";
                break;

            case EffectView.Category.Item:
                category_string = "ImageEffectCategoryTitleItem";
                break;

            case EffectView.Category.Guard:
                category_string = "ImageEffectCategoryTitleGuard";
                break;

            case EffectView.Category.Time:
                category_string = "ImageEffectCategoryTitleTime";
                break;

            case EffectView.Category.Score:
                category_string = "ImageEffectCategoryTitleScore";
                break;

            default:
                return;
        }
        
        
        // For example, Category.Time loads
        // Prefab/ImageParts/ImageEffectCategoryTitle/ImageEffectCategoryTitleTime.
        this.loadObject = Instantiate(Resources.Load<GameObject>(string.Format("{0}/{1}",basePrefabPath,category_string)));
        // Passing false keeps the prefab's local position, rotation and scale relative to this
        // object instead of keeping its world placement.
        this.loadObject.transform.SetParent(this.gameObject.transform ,false);
    }

    /// <summary>
    /// プレハブのカテゴリー設定
    /// </summary>
    /// <param name="category"></param>
    public void SetCategory(int category)
    {
        SetCategory((EffectView.Category)category);
    }

    private void PreSet()
    {
        if(this.loadObject != null)
        {
            // Unity destroys the object at the end of the frame, so the old and new titles exist
            // together briefly within that frame.
            Destroy(this.loadObject);
        }
    }
}
