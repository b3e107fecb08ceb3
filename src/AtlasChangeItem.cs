/*
 * Points a UISprite at the one shared item atlas and selects the sprite named by the item type's
 * ico_name.
 */
using UnityEngine;

public class AtlasChangeItem : MonoBehaviour {
    public enum TYPE
    {
        Enable,
        Disable,
        Icon,
    }

    public static void Draw(GameObject obj, ItemType itemType, TYPE type = TYPE.Enable)
    {
        var sprite = obj.GetComponent<UISprite>();
        sprite.atlas = Resources.Load<UIAtlas>("Atlas/Item/Item");
        sprite.spriteName = itemType.ico_name();
    }
}
