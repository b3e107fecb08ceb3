/*
 * Lays out one result panel per gacha result under the GachaResultParent child, then reveals them
 * all at once or one by one with a sound, and finally invokes the completion callback. ViewStart
 * stores the animation flag and callback in fields that the coroutine reads later, so a second
 * ViewStart before the first finishes overwrites them. Panels are built one per frame under the
 * inactive parent, and the parent is shown only after the last one is placed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Kuchen;
using ELSARIA;
using GalmeNo;

namespace Parts
{
  public class PartsGachaResultMany : PartsGachaResultBase
  {
    public GameObject resultPanel;

    private Transform resultPanelParent;
    private bool isAnimation;
    private Action completedCallback;

    void Awake()
    {
      resultPanelParent = transform.FindChild ("GachaResultParent").transform;
      resultPanelParent.gameObject.SetActive(false);
    }

    public override void ViewStart (List<GachaResultData> listGachaResult, bool isAnimation__, Action completedCallback__)
    {
      isAnimation = isAnimation__;
      completedCallback = completedCallback__;
      StartCoroutine (SetGachaResult (listGachaResult));
    }

    private IEnumerator SetGachaResult(List<GachaResultData> listGachaResult)
    {
      int resultMax = listGachaResult.Count;
      int resultCount = 1;
      foreach (GachaResultData gachaResult in listGachaResult) {
        GameObject resultObject = GameObject.Instantiate (resultPanel) as GameObject;
        Vector3 position = new Vector3 ();
        resultObject.transform.SetParent (resultPanelParent, false);
        // Up to five results sit in one centered row 204 units apart; e.g. with 3 results, counts
        // 1 to 3 give x = -204, 0, 204. More than five use two rows at y 106 and -104, each
        // starting at x -408.
        switch (resultMax) {
        case 1:
          position.Set(0, 0, 0);
          break;
        case 2:
          position.Set(-306 + 204*resultCount, 0, 0);
          break;
        case 3:
          position.Set(-408 + 204*resultCount, 0, 0);
          break;
        case 4:
          position.Set(-510 + 204*resultCount, 0, 0);
          break;
        case 5:
          position.Set(-612 + 204*resultCount, 0, 0);
          break;
        default:
          if (5 >= resultCount) {
            position.Set(-612 + 204*resultCount,  106, 0);
          } else {
            position.Set(-612 + 204*(resultCount-5), -104, 0);
          }
          break;
        }
        // Zero-padded names (Panel01, Panel02, ...) keep the name sort in the reveal coroutines in
        // creation order past nine panels; the count increments after it is used.
        resultObject.name = string.Format ("Panel{0:D2}", resultCount++);
        resultObject.transform.localPosition = position;
        PartsGachaResultPanel gachaResultPanel = resultObject.GetComponent<PartsGachaResultPanel> ();
        gachaResultPanel.SetParam (gachaResult);
        yield return null;
      }
      resultPanelParent.gameObject.SetActive(true);
      if (isAnimation) {
        // These coroutines are started by name, so the method names must stay as they are.
        yield return StartCoroutine ("ViewGachaResultAnimation");
      } else {
        yield return StartCoroutine ("ViewGachaResult");
      }

      if (completedCallback != null) {
        completedCallback ();
      }
    }

    private IEnumerator ViewGachaResult()
    {
      foreach (Transform t in resultPanelParent.Cast<Transform>().OrderBy(t => t.name)) {
        PartsGachaResultPanel p = t.GetComponent<PartsGachaResultPanel>();
        p.ViewStart(false);
      }
      yield break;
    }

    private IEnumerator ViewGachaResultAnimation()
    {
      WaitForSeconds wait = new WaitForSeconds (0.5f);
      yield return wait;

      foreach (Transform child in resultPanelParent.Cast<Transform>().OrderBy(t => t.name)) {
        PartsGachaResultPanel resultPanel = child.GetComponent<PartsGachaResultPanel> ();
        resultPanel.ViewStart (true);
        this.Publish ("Audio.Play.Single.SE", "HeadButt");
        yield return wait;
        // Each panel waits the half second and then for its own completion flag before the next
        // one is revealed.
        yield return new WaitUntil (() => resultPanel.isViewCompleted);
      }
    }
  }
}
