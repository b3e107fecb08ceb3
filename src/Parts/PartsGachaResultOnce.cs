/*
 * Shows the result of a single gacha draw: a "get" or "level up" title with localized text, one
 * result panel without animation, and the effect box for the drawn cosplay at its new level. Only
 * the first result in the list is used, and an empty list ends the coroutine without calling back.
 * The callback runs right after setup, then a loop publishes "EffectInfomation.BlinkScore" every
 * two seconds for as long as this object runs coroutines, which drives the blinking in the effect
 * information.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Kuchen;

namespace Parts
{
  public class PartsGachaResultOnce : PartsGachaResultBase
  {
    public GameObject resultPanel;
    public GameObject titleGet;
    public GameObject titleLevelUp;
    public PartsEffectBox effectBox;
    public Text textGetCosplay;

    private Action completedCallback;

    void Awake()
    {
      titleGet.SetActive (false);
      titleLevelUp.SetActive (false);
    }

    public override void ViewStart (List<GachaResultData> listGachaResult, bool isAnimation__, Action completedCallback__)
    {
      // isAnimation__ is not stored; the single result always appears without animation.
      completedCallback = completedCallback__;
      StartCoroutine (SetGachaResult (listGachaResult));
    }

    private IEnumerator SetGachaResult(List<GachaResultData> listGachaResult)
    {
      if (listGachaResult.Count == 0) {
        yield break;
      }
      GachaResultData gachaResult = listGachaResult.First ();
      if (gachaResult.isNew) {
        titleGet.SetActive (true);
        textGetCosplay.text = L10n.Format ("{0}をゲットしたゾ！", gachaResult.cosplayNameDef);
      } else {
        titleLevelUp.SetActive (true);
        textGetCosplay.text = L10n.Format ("{0}が{1}にレベルアップ！", gachaResult.cosplayNameDef, gachaResult.levelAfter);
      }

      GameObject resultObject = GameObject.Instantiate (resultPanel) as GameObject;
      resultObject.transform.SetParent (transform, false);
      resultObject.transform.localPosition = new Vector3 (0, 110, 0);
      PartsGachaResultPanel gachaResultPanel = resultObject.GetComponent<PartsGachaResultPanel> ();
      gachaResultPanel.SetParam (gachaResult);
      gachaResultPanel.ViewStart (false);

      PartsEffectBox.CosplayEffectInformation cei = new PartsEffectBox.CosplayEffectInformation (gachaResult.cosplayId, gachaResult.levelAfter);

      effectBox.ViewStart (cei);

      if (completedCallback != null) {
        completedCallback ();
      }
      StartCoroutine ("BlinkScore");
    }

    private IEnumerator BlinkScore()
    {
      while (true) {
        yield return new WaitForSeconds (2);
        this.Publish ("EffectInfomation.BlinkScore");
      }
    }
  }
}
