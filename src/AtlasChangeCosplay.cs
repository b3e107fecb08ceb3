/*
 * Points a UISprite at a cosplay image, loading the atlas from Resources by atlas index and
 * display type and naming the sprite by image index.
 */
using UnityEngine;

public class AtlasChangeCosplay : MonoBehaviour {
    public enum TYPE
    {
        Enable,
        Disable,
        Icon,
    }

    public static void Draw(GameObject obj, CosplayBase cosplayBase, TYPE type = TYPE.Enable)
    {
        var sprite = obj.GetComponent<UISprite>();
        sprite.atlas = Resources.Load<UIAtlas>(AtlasPath(type, cosplayBase.IndexAtlas()));
        sprite.spriteName = SpritePath(type, cosplayBase.IndexImage());
    }

    public static void DrawCosplayId(GameObject obj, int cosplayId, TYPE type = TYPE.Enable)
    {
        var master_data = GameData.masterData.GetList("cosplay_base");
        // Matches card_id as text against cosplayId.ToString(), so a stored value such as "07"
        // would not match id 7.
        var cosplayBase = (CosplayBase)master_data.Find((Master) => (Master["card_id"] == cosplayId.ToString()));
        Draw(obj, cosplayBase, type);
    }

    static string AtlasPath(TYPE type, int index = 1)
    {
        switch (type)
        {
        case TYPE.Disable:
            // Example: index 3 gives Cosplay_3_Gr here, Cosplay_3_Ico for Icon and Cosplay_3 for
            // Enable.
            return string.Format("Atlas/Cosplay/Cosplay_{0}_Gr", index);
        case TYPE.Icon:
            return string.Format("Atlas/Cosplay/Cosplay_{0}_Ico", index);
        default:
            return string.Format("Atlas/Cosplay/Cosplay_{0}", index);
        }
    }

    static string SpritePath(TYPE type, int index = 1)
    {
        return string.Format("no_{0}", index.ToString().PadLeft(2, '0'));
    }
}
