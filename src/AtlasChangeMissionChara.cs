/*
 * Points an object's UISprite at a mission character's atlas and sprite, both built from the
 * character ID, with the sprite suffix picked by the state.
 */
using UnityEngine;

public class AtlasChangeMissionChara : MonoBehaviour {

  public enum TYPE {
    Normal,   //!< 通常時
    Cleared,
  }


  // 描画
  public static void Draw(GameObject obj, int characterId, TYPE type = TYPE.Normal) {
    UISprite uisprite = obj.GetComponent<UISprite>();
    uisprite.atlas = Resources.Load<UIAtlas>(AtlasPath(characterId));
    uisprite.spriteName = SpritePath(type, characterId);
  }


  //----------------------------------
  // プリヴァイト関数
  //----------------------------------

  // アトラスファイル名
  static string AtlasPath(int characterId) {
    // キャラクターIDの先頭2桁からパス生成
    int index = ((characterId / 100) - 1)/10 + 1;
    // Each atlas holds ten hundreds of IDs: 1234 gives 12, then 11, then 1, then 2, so
    // Mission_Chr2.
    return "Atlas/MissionChara/Mission_Chr" + index;
  }


  // スプライト名
  static string SpritePath(TYPE type, int characterId) {
    // Only Cleared takes the _02 image; every other type uses _01.
    if (type == TYPE.Cleared) {
      return "mission_chr" + characterId + "_02";
    } else {
      return "mission_chr" + characterId + "_01";
    }
  }

}
