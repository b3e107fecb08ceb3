/*
 * Draws one row of the how-to list: an alternating background, the point type's title, and either
 * its point text or a done mark.
 */
using UnityEngine;

public class BargainHowToIn : MonoBehaviour
{
    public int indexNo = 1;
    public BargainPoint bargainPoint;
    public int bargainPointCount;
    public bool isIconCheck;
    
    public void Draw()
    {
        // 背景
		GameObject spBgCache = transform.FindChild("BG").gameObject;
        UISprite spBg = spBgCache.GetComponent<UISprite>();
        // Even indexNo gets the yellow sprite and odd gets the white one, so row 1 is white and
        // row 2 is yellow.
        if (indexNo % 2 == 0) {
            spBg.spriteName = "list_bg_ye";
        } else {
            spBg.spriteName = "list_bg_wh";
        }

        // labelに入れる見出し用意
        string pointTypeString = bargainPoint.PointText();
        
        // みさ得max超えチェック
        if (isIconCheck) {
            // A row is marked done when the daily total cap is hit, or when this type has a
            // positive daily_limit reached by its count, for example limit 3 and count 3; a limit
            // of 0 never marks the row.
            spBgCache.transform.FindChild("IconCheck").gameObject.SetActive(true);
            pointTypeString = L10n.Get("本日済");
        } else if (bargainPointCount > 0
            && bargainPoint.daily_limit > 0
            && bargainPointCount >= bargainPoint.daily_limit) {
            spBgCache.transform.FindChild("IconCheck").gameObject.SetActive(true);
            pointTypeString = L10n.Get("本日済");
        }

        UILabel label1 = spBgCache.transform.FindChild("Label1").GetComponent<UILabel>();
        UILabel label2 = spBgCache.transform.FindChild("Label2").GetComponent<UILabel>();
        label1.text = bargainPoint.title;
        label2.text = pointTypeString;
    }
}
