/*
 * Points a UISprite at an adult-effect icon: the atlas is loaded from Resources by adult id, atlas
 * index and enabled or disabled state, and the sprite name comes from the image index.
 */
using UnityEngine;

public class AtlasChangeAduleEffect : MonoBehaviour {
    public enum TYPE
    {
        Enable,
        Disable
    }

    public static void Draw(GameObject obj, AdultEffect adult_effect, TYPE type = TYPE.Enable)
    {
        var sprite = obj.GetComponent<UISprite>();
        sprite.atlas = Resources.Load<UIAtlas>(AtlasPath(type, adult_effect.AdultId(), adult_effect.IndexAtlas()));
        sprite.spriteName = SpritePath(type, adult_effect.IndexImage());
    }

    public static void DrawAdultEffect(GameObject obj, int adultId, int itemId, TYPE type = TYPE.Enable)
    {
        var master_data = GameData.masterData.GetList("adult_effect");
        // Master fields are strings read with int.Parse, so a non-numeric adult_id or item_id
        // throws.
        var adult_effect = (AdultEffect)master_data.Find((Master) => (int.Parse(Master["adult_id"]) == adultId && int.Parse(Master["item_id"]) == itemId));
        Draw(obj, adult_effect, type);
    }

    static string AtlasPath(TYPE type, int adult_id, int index = 1)
    {
        switch (type)
        {
        case TYPE.Disable:
            // Example: adult id 5 and index 2 give Atlas/Adult/AdultAtlas_5_2_Ico_Gr; Enable and
            // any other value leave off the _Gr suffix.
            return string.Format("Atlas/Adult/AdultAtlas_{0}_{1}_Ico_Gr", adult_id, index);
        case TYPE.Enable:
            return string.Format("Atlas/Adult/AdultAtlas_{0}_{1}_Ico", adult_id, index);
        default:
            return string.Format("Atlas/Adult/AdultAtlas_{0}_{1}_Ico", adult_id, index);
        }
    }

    static string SpritePath(TYPE type, int index = 1)
    {
        // Pads to at least two digits: index 7 gives no_07, and index 123 gives no_123.
        return string.Format("no_{0}", index.ToString().PadLeft(2, '0'));
    }
}
