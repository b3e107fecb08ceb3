/*
 * One row in the gacha result detail list, reused for different indexes. OnUpdateItem replaces the
 * icon loader, moves its subscription to an index-specific topic and publishes the index. It
 * expects a GachaResultData reply on that topic, which SetView uses to fill the name, rarity, new
 * badge, background, icon and level display. Dropping the old subscription keeps a reused row from
 * reacting to the index it had before.
 */
using UnityEngine;
using UnityEngine.UI;
using Kuchen;

public class PartsGachaResultDetailListIn : MonoBehaviour
{
  public Text itemName;
  public ImageIconRareChanger rare;
  public GameObject imageNew;
  public Image imageBackground;
  public GameObject levelUp;
  public GameObject levelMax;
  public GameObject levelMaxAfter;
  public GameObject levelArrow;
  public GachaManyNumber levelBefore;
  public GachaManyNumber level;
  public GameObject imageIcon;
  public Sprite backgroundImage1p;
  public Sprite backgroundImage2p;
  public Sprite backgroundImage3p;

  GalmeNo.ImageLoader imageLoader;
  string indexTopic;
  bool[] initialLevelStates;

  public void OnUpdateItem (int index, GameObject gameObject)
  {
    GalmeNo.ImageLoader tmp = imageIcon.GetComponent<GalmeNo.ImageLoader> ();
    GameObject.Destroy (tmp);
    imageLoader = imageIcon.AddComponent<GalmeNo.ImageLoader>();

    if (indexTopic != null) {
      this.Unsubscribe (indexTopic);
    }
    // For example, index 3 listens on "Topic.Temp.Result.GachaResultDetailListIn.3".
    indexTopic = string.Format("Topic.Temp.Result.GachaResultDetailListIn.{0}", index);
    this.Subscribe<GachaResultData> (
      indexTopic,
      (GachaResultData gachaResultData) => {
        SetView(gachaResultData);
      });

    // Subscribing before this publish lets an immediate reply reach SetView.
    this.Publish ("Topic.Temp.Result.GachaResultDetailListIn", index);
  }


  private void SetView(GachaResultData gachaResultData)
  {
    itemName.text = gachaResultData.cosplayNameDef;
    rare.SetRare (gachaResultData.rare);
    imageNew.SetActive (gachaResultData.isNew);

    // SSR, SR and SP share the first background, R uses the second and every other rarity the
    // third.
    switch (gachaResultData.rare) {
    case CosplayBase.Rare.SSR:
    case CosplayBase.Rare.SR:
    case CosplayBase.Rare.SP:
      imageBackground.sprite = backgroundImage1p;
      break;
    case CosplayBase.Rare.R:
      imageBackground.sprite = backgroundImage2p;
      break;
    default:
      imageBackground.sprite = backgroundImage3p;
      break;
    }

    imageLoader.LoadAsync (gachaResultData.assetBundleNameIcon, gachaResultData.textureNameIcon, gachaResultData.spriteNameIcon);

    // The branches set only the objects they change, on top of the states the item first had.
    GameObject[] levelObjects = { levelUp, levelMax, levelMaxAfter, levelArrow, levelBefore.gameObject, level.gameObject };
    // States are captured only on the first SetView and restored on each call, so one item's
    // branch changes do not carry over to the next.
    if (initialLevelStates == null) {
      initialLevelStates = new bool[levelObjects.Length];
      for (int i = 0; i < levelObjects.Length; i++) {
        initialLevelStates[i] = levelObjects[i].activeSelf;
      }
    }
    for (int i = 0; i < levelObjects.Length; i++) {
      levelObjects[i].SetActive (initialLevelStates[i]);
    }
    // At max level only the max marker shows; at max after the draw, the old level shows with the
    // max-after marker; a new item shows only its level after the draw; otherwise the before,
    // arrow and after level-up layout is used.
    if (gachaResultData.isLevelMax) {
      levelUp.SetActive (false);
      levelMax.SetActive (true);
    } else if (gachaResultData.isLevelMaxAfter) {
      levelBefore.SetGachaManyNumber (gachaResultData.level);
      level.gameObject.SetActive (false);
      levelMaxAfter.SetActive (true);
    } else if (gachaResultData.isNew) {
      levelBefore.SetGachaManyNumber (gachaResultData.levelAfter);
      levelMaxAfter.SetActive (false);
      level.gameObject.SetActive (false);
      levelArrow.SetActive (false);
    } else {
      levelUp.SetActive (true);
      levelMax.SetActive (false);
      levelMaxAfter.SetActive (false);
      levelBefore.gameObject.SetActive (true);
      level.gameObject.SetActive (true);
      levelArrow.SetActive (true);
      levelBefore.SetGachaManyNumber (gachaResultData.level);
      level.SetGachaManyNumber (gachaResultData.levelAfter);
    }
  }
}
