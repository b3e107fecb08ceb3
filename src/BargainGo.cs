/*
 * Shows the dialog announcing that the tension gauge is full, with a tension gauge drawn inside
 * it. Start wires the close and go buttons, and the go button opens the BargainTop dialog under
 * parentObj before closing this one.
 */
using UnityEngine;

public class BargainGo : DialogBase
{
	public GameObject tentionGagePrefab;
    public GameObject parentObj;
    public Vector3 postionTentionGage = new Vector3(0.0f, -40.0f, 1f);
    
    protected override void Start()
    {
        // とじるボタン
        GameObject buttonClose = transform.FindChild("BargainStart/button1").gameObject;
        GameObject buttonGo = transform.FindChild("BargainStart/button2").gameObject;
        UIEventListener.Get(buttonClose).onClick = Close;
        UIEventListener.Get(buttonGo).onClick = OnClickBargain;

		// The gauge is created on every Start at postionTentionGage and drawn with -1, the same
		// way BargainConfirm draws it.
		GameObject go = (GameObject)GameObject.Instantiate(tentionGagePrefab);
		go.transform.parent = this.transform;
		go.transform.localPosition = postionTentionGage;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		BargainTentionGage gage = go.GetComponent<BargainTentionGage>();
		gage.Draw(-1);
		
		transform.FindChild("BargainStart/text/label1").GetComponent<UILabel>().text 
			= L10n.Get("みさえテンションがたまったよ！");
		transform.FindChild("BargainStart/text/label2").GetComponent<UILabel>().text 
			= L10n.Get("[ffd800]カスカベバーゲン[-]で商品をゲットしよう！");
    }

    public void OnClickBargain(GameObject go) {
        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Bargain);
        DialogController.Open(parentObj, "Bargain/BargainTop");
        Close(this.gameObject);
    }
}
