/*
 * Fills an effect information card from a CalcEffectParam: a category header sprite and title, one
 * of three body panels with a description and, for in-game effects whose parameter is shown, a
 * score display. SetParam picks one of four score layouts (score at max, first get, next level,
 * otherwise previous to current). In the last three it pairs the visible layout with the max-level
 * layout, and BlinkScore, driven by the "EffectInfomation.BlinkScore" topic, alternates between
 * the two. Awake must run before SetParam because it caches the four score objects.
 * CalcEffectParam holds raw values and formats them with the EffectView's ViewFactor and a unit
 * suffix.
 */
using UnityEngine;
using UnityEngine.UI;
using Kuchen;
using System;

namespace Parts
{
  public class PartsEffectInformation : MonoBehaviour
  {
    public Sprite imageCategoryScore;
    public Sprite imageCategoryTime;
    public Sprite imageCategoryGuard;
    public Sprite imageCategoryItem;
    public Sprite imageCategoryProbability;
    public Sprite imageCategorySpecial;
    public ImageEffectCategoryTitleChanger effectCategoryTitleChanger;

    GameObject scoreObj;
    GameObject scoreFirstGetObj;
    GameObject scoreMexLevelObj;
    GameObject scoreMaxObj;

    void Awake()
    {
      // These four objects live under ImageEffectCategoryBody and must exist, since a missing
      // child makes the .gameObject access fail.
      scoreObj = transform.FindChild ("ImageEffectCategoryBody/Score").gameObject;
      scoreFirstGetObj = transform.FindChild ("ImageEffectCategoryBody/ScoreFirstGet").gameObject;
      scoreMexLevelObj = transform.FindChild ("ImageEffectCategoryBody/ScoreMaxLevel").gameObject;
      scoreMaxObj = transform.FindChild ("ImageEffectCategoryBody/ScoreMax").gameObject;
    }
      
    public void SetParam(CalcEffectParam calcEffectParam)
    {
      SetEffectCategoryHead (calcEffectParam);
      SetEffectCategoryBody (calcEffectParam);

      // When the parameter is not shown, only the header and body description are set and the
      // score objects keep whatever state they already had.
      if (!calcEffectParam.IsViewParameter ()) {
        return;
      }

      // isScoreMax needs score to equal scoreMax exactly, e.g. 3.0 and 3.0 land here; this branch
      // sets no blink pair, so the max layout stays fixed.
      if (calcEffectParam.isScoreMax) {

        scoreObj.SetActive (false);
        scoreFirstGetObj.SetActive (false);
        scoreMexLevelObj.SetActive (false);
        scoreMaxObj.SetActive (true);

        Text textScoreMax = scoreMaxObj.transform.FindChild ("TextScore").GetComponent<Text> ();

        if (calcEffectParam.isLevelMax) {
          textScoreMax.text = calcEffectParam.GetScoreMax ();
        } else {
          // Below max level the max score is wrapped in a rich-text color tag; at max level it
          // keeps the Text's own color.
          textScoreMax.text = string.Format ("<color=#57330DFF>{0}</color>", calcEffectParam.GetScoreMax ());
        }

      } else if (calcEffectParam.isFirstGet) {

        scoreObj.SetActive (false);
        scoreFirstGetObj.SetActive (true);
        scoreMexLevelObj.SetActive (false);
        scoreMaxObj.SetActive (false);

        Text textScore = scoreFirstGetObj.transform.FindChild ("TextScore").GetComponent<Text> ();
        // The max-level object stays hidden but already holds the max score, so the blink can swap
        // it in.
        Text textScore2 = scoreMexLevelObj.transform.FindChild ("TextScore").GetComponent<Text> ();

        textScore.text = calcEffectParam.GetScore ();
        textScore2.text = calcEffectParam.GetScoreMax ();

        // The pair is set before subscribing so the first BlinkScore message has both objects to
        // toggle.
        blinkOn = scoreFirstGetObj;
        blinkOff = scoreMexLevelObj;
        this.Subscribe ("EffectInfomation.BlinkScore", BlinkScore);

      } else if (calcEffectParam.isLevelNext) {

        scoreObj.SetActive (true);
        scoreFirstGetObj.SetActive (false);
        scoreMexLevelObj.SetActive (false);
        scoreMaxObj.SetActive (false);

        Text textScore = scoreObj.transform.FindChild ("TextScore").GetComponent<Text> ();
        Text textScoreNext = scoreObj.transform.FindChild ("TextScoreNext").GetComponent<Text> ();
        Text textScore2 = scoreMexLevelObj.transform.FindChild ("TextScore").GetComponent<Text> ();

        textScore.text = calcEffectParam.GetScore ();
        textScoreNext.text = calcEffectParam.GetScoreNext ();
        textScore2.text = calcEffectParam.GetScoreMax ();

        blinkOn = scoreObj;
        blinkOff = scoreMexLevelObj;
        this.Subscribe ("EffectInfomation.BlinkScore", BlinkScore);

      } else {

        scoreObj.SetActive (true);
        scoreFirstGetObj.SetActive (false);
        scoreMexLevelObj.SetActive (false);
        scoreMaxObj.SetActive (false);

        Text textScore = scoreObj.transform.FindChild ("TextScore").GetComponent<Text> ();
        Text textScoreNext = scoreObj.transform.FindChild ("TextScoreNext").GetComponent<Text> ();
        Text textScore2 = scoreMexLevelObj.transform.FindChild ("TextScore").GetComponent<Text> ();

        // In this fallback the current score moves to the second slot and the previous score fills
        // the first, e.g. scorePrev 10 and score 12 show 10 then 12.
        textScore.text = calcEffectParam.GetScorePrev ();
        textScoreNext.text = calcEffectParam.GetScore ();
        textScore2.text = calcEffectParam.GetScoreMax ();

        blinkOn = scoreObj;
        blinkOff = scoreMexLevelObj;
        this.Subscribe ("EffectInfomation.BlinkScore", BlinkScore);
      }
    }

    /// <summary>
    /// Starts false, so the first BlinkScore hides blinkOn and shows blinkOff, and each later call
    /// flips them.
    /// </summary>
    bool isBlinkOn = false;
    GameObject blinkOn;
    GameObject blinkOff;

    void BlinkScore()
    {
      // Both stay null until SetParam chooses a blinking layout, so messages arriving before that
      // do nothing.
      if (blinkOn == null || blinkOff == null) {
        return;
      }

      blinkOn.SetActive (isBlinkOn);
      blinkOff.SetActive (!isBlinkOn);
      isBlinkOn = !isBlinkOn;
    }

    void SetEffectCategoryHead(CalcEffectParam calcEffectParam)
    {
      Image imageEffectCategoryHead = transform.FindChild ("ImageEffectCategoryHead").GetComponent<Image> ();
      switch (calcEffectParam.GetCategory ()) {
      case EffectView.Category.Special:
        imageEffectCategoryHead.sprite = imageCategorySpecial;
        break;
      case EffectView.Category.Probability:
        imageEffectCategoryHead.sprite = imageCategoryProbability;
        break;
      case EffectView.Category.Item:
        imageEffectCategoryHead.sprite = imageCategoryItem;
        break;
      case EffectView.Category.Guard:
        imageEffectCategoryHead.sprite = imageCategoryGuard;
        break;
      case EffectView.Category.Time:
        imageEffectCategoryHead.sprite = imageCategoryTime;
        break;
      // Any category not listed above falls back to the score sprite.
      default:
        imageEffectCategoryHead.sprite = imageCategoryScore;
        break;
      }
      effectCategoryTitleChanger.SetCategory (calcEffectParam.GetCategory());
    }

    void SetEffectCategoryBody(CalcEffectParam calcEffectParam)
    {
      GameObject effectCategoryBody = transform.FindChild ("ImageEffectCategoryBody").gameObject;
      GameObject effectCategoryBody2 = transform.FindChild ("ImageEffectCategoryBodySpecial").gameObject;
      GameObject effectCategoryBody3 = transform.FindChild ("ImageEffectCategoryBodyBattle").gameObject;
      Text textEffectDescription;

      // Game effects use the normal body when the parameter is shown and the special body
      // otherwise; non-game effects use the battle body. The chosen body's TextDescription
      // receives the comment.
      if (calcEffectParam.isEffectGame) {
        if (calcEffectParam.IsViewParameter ()) {
          effectCategoryBody.SetActive (true);
          effectCategoryBody2.SetActive (false);
          effectCategoryBody3.SetActive (false);
          textEffectDescription = effectCategoryBody.transform.FindChild ("TextDescription").GetComponent<Text> ();
        } else {
          effectCategoryBody.SetActive (false);
          effectCategoryBody2.SetActive (true);
          effectCategoryBody3.SetActive (false);
          textEffectDescription = effectCategoryBody2.transform.FindChild ("TextDescription").GetComponent<Text> ();
        }
      } else {
        effectCategoryBody.SetActive (false);
        effectCategoryBody2.SetActive (false);
        effectCategoryBody3.SetActive (true);
        textEffectDescription = effectCategoryBody3.transform.FindChild ("TextDescription").GetComponent<Text> ();
      }
      textEffectDescription.text = calcEffectParam.GetComment ();
    }

    public class CalcEffectParam
    {
      public EffectView effectView;
      public bool isEffectGame;
      public string unit = string.Empty;
      public float score;
      public float scorePrev;
      public float scoreNext;
      public float scoreMax;
      public bool isFirstGet;
      public bool isLevelMax;
      public bool isLevelNext;

      /// <summary>
      /// Exact float equality, so a score that differs from scoreMax only by rounding does not
      /// count as max.
      /// </summary>
      public bool isScoreMax {
        get {
          return score == scoreMax;
        }
      }

      public string GetScore()
      {
        // The stored value is scaled by the EffectView's ViewFactor and the unit appended, e.g.
        // score 0.5 with factor 100 and unit "%" gives "50%".
        return string.Format ("{0}{1}", score * effectView.ViewFactor(), unit);
      }

      public string GetScorePrev()
      {
        return string.Format ("{0}{1}", scorePrev * effectView.ViewFactor(), unit);
      }

      public string GetScoreNext()
      {
        return string.Format ("{0}{1}", scoreNext * effectView.ViewFactor(), unit);
      }

      public string GetScoreMax()
      {
        return string.Format ("{0}{1}", scoreMax * effectView.ViewFactor(), unit);
      }

      public EffectView.Category GetCategory()
      {
        return effectView.GetCategory ();
      }

      /// <summary>
      /// Both the EffectView and isEffectGame must allow it, so non-game effects never show the
      /// score.
      /// </summary>
      public bool IsViewParameter()
      {
        return effectView.IsViewParameter () && isEffectGame;
      }

      /// <summary>
      /// Game effects use comment and others comment2, matching the body panel chosen in
      /// SetEffectCategoryBody.
      /// </summary>
      public string GetComment()
      {
        if (isEffectGame) {
          return effectView.comment;
        } else {
          return effectView.comment2;
        }
      }

    }
  }
}
