/*
 * Cycles a UISprite's name through a list on a clock, showing the first entry at Start, then
 * switching once per changeSpeed seconds and wrapping at the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteChangeImage : MonoBehaviour {

  // 変化スプライトリスト
  public List<string> listSpriteText = new List<string>();

  // 切り替えスピード
  public int changeSpeed = 1;

  private int spriteCount;
  private int spriteIndex;
  private UISprite uiSprite;


  // スプライト取得
  void Start () {
    spriteCount = listSpriteText.Count;
    uiSprite = GetComponent<UISprite>();
    // The list needs at least one entry, because spriteIndex is still 0 here.
    uiSprite.spriteName = listSpriteText [spriteIndex];
  }

  // 画像切り替え
  void Update() {
    int index = Mathf.FloorToInt(Time.time / changeSpeed) % spriteCount;
    if (spriteIndex != index) {
      spriteIndex = index;
      uiSprite.spriteName = listSpriteText [spriteIndex];
    }
  }


}
