/*
 * Gives a UISprite a supporter's atlas and sprite, with the atlas and image numbers taken from a
 * SupporterBase that is either passed in or found in the supporter_base master list by character
 * ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class AtlasChangeSupporter : MonoBehaviour {

  public enum TYPE {
    Enable,
    Icon,
  }


  // 描画
  public static void Draw(GameObject obj, SupporterBase supporterBase, TYPE type = TYPE.Enable) {
    UISprite uisprite = obj.GetComponent<UISprite>();
    uisprite.atlas = Resources.Load<UIAtlas>(AtlasPath(type, supporterBase.IndexAtlas()));
    uisprite.spriteName = SpritePath(type, supporterBase.IndexImage());
  }

  // 描画
  public static void DrawSupporterId(GameObject obj, int supporterId, TYPE type = TYPE.Enable) {
    List<Dictionary<string, string>> dataBase = GameData.masterData.GetList("supporter_base");
    // The row's character_id is stored as text, so the ID is compared in its decimal string form.
    SupporterBase supporterBase = (SupporterBase)dataBase.Find((d) => { return d["character_id"] == supporterId.ToString(); });
    Draw(obj, supporterBase, type);
  }


  //----------------------------------
  // プライベート関数
  //----------------------------------

  // アトラスファイル名
  static string AtlasPath(TYPE type, int index = 1) {
    // Icon atlases are separate assets that share the number and add an _Ico suffix.
    if (type == TYPE.Icon) {
      return "Atlas/Supporter/Supporter_" + index + "_Ico";
    } else {
      return "Atlas/Supporter/Supporter_" + index;
    }
  }


  // スプライト名
  static string SpritePath(TYPE type, int index = 1) {
    // The type does not affect the name; the index is padded to two digits, so 3 gives no_03 and
    // 12 gives no_12.
    return "no_" + index.ToString().PadLeft(2, '0');
  }

}
