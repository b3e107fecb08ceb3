/*
 * Base for gacha result views, so callers start any result display through the one ViewStart
 * signature.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace Parts
{
  public abstract class PartsGachaResultBase : MonoBehaviour
  {
    public abstract void ViewStart(List<GachaResultData> listGachaResult, bool isAnimation, Action completedCallback);
  }

}
