/*
 * Fills a dialog with one entry for each effect view that passes the release-text filter. Clones
 * of effectIn are stacked downward inside a scroll view, and the scroll view is reset once all are
 * added.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillCaution :DialogBase
{
	public GameObject effectIn;

    public void Draw(Dictionary<int, EffectBase> listEffectBase, EffectView.ReleaseTextType releaseTextType)
    {
        // The close button goes to the Close override, which plays a voice line before the base
        // close.
        GameObject close = transform.FindChild("BG/ButtonClose").gameObject;
        UIEventListener.Get(close).onClick = Close;


        // The first entry sits at y = -225. Each later one moves down by the OtherExplain label
        // height plus 50: a label 80 high puts the next entry at -355.
        Vector3 pos = new Vector3(0, -225, 0);
        Vector3 scale = new Vector3(1, 1, 1);
        Quaternion rotate = Quaternion.identity;
        GameObject scrollObj = transform.FindChild("BG/ScrollView").gameObject;
        foreach (KeyValuePair<int, EffectBase> basePare in listEffectBase)
        {
            List<EffectView> views = basePare.Value.GetListEffectView();
            foreach (EffectView view in views)
            {
                // Views that fail the filter take no space, because pos only moves after an entry
                // is built.
                if (!view.IsReleaseText(releaseTextType))
                    continue;
		        GameObject effectInObj = (GameObject)Object.Instantiate(effectIn);
		        effectInObj.transform.parent               = scrollObj.transform;
		        effectInObj.transform.localPosition        = pos;
		        effectInObj.transform.localRotation        = rotate;
		        effectInObj.transform.localScale           = scale;

                GameObject BgHead = effectInObj.transform.FindChild("BgHead").gameObject;
                BgHead.GetComponent<UISprite>().spriteName = view.CategorySpriteName();
                BgHead.transform.FindChild("Image").GetComponent<UISprite>().spriteName = view.CategoryImageSpriteName();
        
                GameObject BgBody = effectInObj.transform.FindChild("BgBody").gameObject;
                BgBody.GetComponent<UISprite>().spriteName = view.BgSpriteName();
                GameObject Explain = BgBody.transform.FindChild("Explain").gameObject;
                GameObject ExplainFull = BgBody.transform.FindChild("ExplainFull").gameObject;
                GameObject Parameter = BgBody.transform.FindChild("Parameter").gameObject;
                // There are two layouts. With a parameter, the comment goes in Explain and the
                // effect's unit in Parameter. Without one, ExplainFull carries the comment alone.
                if (view.IsViewParameter())
                {
                    Explain.GetComponent<UILabel>().text = view.comment;
                    Parameter.GetComponent<UILabel>().text = L10n.Format("〇{0}", basePare.Value.unit);
                    ExplainFull.SetActive(false);
                    Explain.SetActive(true);
                    Parameter.SetActive(true);
                }
                else
                {
                    ExplainFull.GetComponent<UILabel>().text = view.comment;
                    Explain.SetActive(false);
                    Parameter.SetActive(false);
                    ExplainFull.SetActive(true);
                }

                UILabel explainOther = effectInObj.transform.FindChild("OtherExplain").GetComponent<UILabel>();
                explainOther.text = view.skill_text;

                // Spacing depends only on the OtherExplain height, read after its text is set.
                pos -= new Vector3(0, explainOther.height + 50, 0);

                BgHead.SetActive(true);
                BgBody.SetActive(true);
            }
        }
        // Reset runs after every entry is added, so the scroll view measures the full content.
        scrollObj.GetComponent<UIScrollView>().ResetPosition();
    }


    public override void Close(GameObject go)
    {
        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
        base.Close(go);
    }
}
