/*
 * One gacha result card: SetParam stores the result and sets the card back by rarity, and
 * ViewStart later fills in the name, rarity icon, new badge and image and hides the back.
 * isViewCompleted lets callers wait on the reveal: with animation it becomes true 0.1 seconds
 * after a smoke effect is spawned, without animation at once. SetParam must come before ViewStart
 * because ViewParam reads the stored data.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Kuchen;
using GalmeNo;
using ELSARIA;

namespace Parts
{
  public class PartsGachaResultPanel : MonoBehaviour
  {
    public Image imageCosplay;
    public Image imageNew;
    public Text textCosplayName;
    public ImageIconRareChanger iconRareChanger;
    public ImageChangerByRare imageChangerCardBack;
    public GameObject cardBack;
    public GameObject imageItem;

    private GachaResultData gachaResultData;

    private GameObject smokeCanvas;
    private UWSpriteAnimation smokeAni;

    public bool isViewCompleted {
      get;
      private set;
    }

    public void SetParam(GachaResultData gachaResultPanelTmp)
    {
      gachaResultData = gachaResultPanelTmp;
      imageChangerCardBack.SetRare (gachaResultData.rare);
    }

    private void ViewParam()
    {
      imageNew.enabled = gachaResultData.isNew;
      textCosplayName.text = gachaResultData.cosplayName;
      iconRareChanger.SetRare (gachaResultData.rare);
      GalmeNo.ImageLoader tmp = imageItem.GetComponent<GalmeNo.ImageLoader> ();
      // The existing ImageLoader is destroyed and a new one added, so each view starts its own
      // load.
      GameObject.Destroy (tmp);
      GalmeNo.ImageLoader imageLoader = imageItem.AddComponent<GalmeNo.ImageLoader> ();
      imageLoader.LoadAsync (gachaResultData.assetBundleName, gachaResultData.textureName, gachaResultData.spriteName);
      cardBack.SetActive (false);
    }

    public void ViewStart(bool isAnimation)
    {
      isViewCompleted = false;
      ViewParam ();
      if (!isAnimation) {
        isViewCompleted = true;
        return;
      }
      InstantiateSmoke();
      StartCoroutine ("CheckComp");
    }

    private IEnumerator CheckComp()
    {
      yield return new WaitForSeconds (0.1f);
      isViewCompleted = true;
    }

    void InstantiateSmoke()
    {
      smokeCanvas = GameObject.Instantiate (Resources.Load<GameObject> ("Prefab/Effect/SmokeCanvas")) as GameObject;
      smokeAni = smokeCanvas.transform.Find ("Smoke").GetComponent<UWSpriteAnimation> ();
      // The smoke is placed at this panel's local position inside its own separate canvas.
      smokeAni.transform.localPosition = transform.localPosition;
      smokeAni.enabled = true;
    }

    void DestroySmoke()
    {
      // The smoke canvas is a separate object, so it is destroyed here together with the panel.
      GameObject.Destroy (smokeCanvas);
    }

    void OnDestroy()
    {
      DestroySmoke ();
    }
  }
}
