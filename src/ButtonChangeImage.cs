/*
 * Cycles a button's normal sprite through a list over time. Awake turns updates off, and Start or
 * ReStart turn them back on only when the list has entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonChangeImage : MonoBehaviour {

  // 変化スプライトリスト
  public List<string> listSpriteText = new List<string>();

  // 切り替えスピード
  public int changeSpeed = 1;

  private int spriteCount;
  private int spriteIndex;
  private UIButton uiButton;
  private UISprite uiSprite;


  // 起動チェック
  void Awake() {
    // Update divides by spriteCount, so it stays off until the list is counted.
    enabled = false;
  }

  // ボタン取得
  void Start () {
    uiButton = GetComponent<UIButton>();
    uiSprite = uiButton.tweenTarget.GetComponent<UISprite>();
    IsCheckStart();
  }

  // 画像切り替え
  void Update() {
    // The frame index is elapsed seconds over changeSpeed, wrapped to the list: with changeSpeed 2
    // and three sprites, at 5 seconds floor 2.5 gives index 2.
    int index = Mathf.FloorToInt(Time.time / changeSpeed) % spriteCount;
    if (spriteIndex != index) {
      spriteIndex = index;
      SetSprite(spriteIndex);
    }
  }

  // スプライト切り替え
  void SetSprite(int index) {
    // The hover and press tweens return to normalSprite, so it is set together with the visible
    // sprite.
    uiButton.normalSprite = listSpriteText[index];
    uiSprite.spriteName = listSpriteText[index];
  }


  // 起動チェック
  void IsCheckStart() {
    spriteCount = listSpriteText.Count;
    if (spriteCount > 0) {
      enabled = true;
    } else {
      enabled = false;
    }
  }

  /// <summary>
  /// Call this after changing the list so the count is read again.
  /// </summary>
  public void ReStart() {
    IsCheckStart();
  }

}
