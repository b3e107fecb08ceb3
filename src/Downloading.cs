/*
 * Drives the download screen. At Awake it sets a localized notice. It shows progress on a slider
 * with up to three digit sprites, and it periodically swaps in a random cosplay entry with its
 * name, text, rarity image and New badge. DownloadSceneController supplies the progress through
 * SetSliderValue.
 */
using UnityEngine;

public class Downloading : MonoBehaviour
{
	private UISlider slider;

	private UISprite loadNum1;
	private UISprite loadNum10;
	private UISprite loadNum100;

	private UISprite icon;
	private UISprite window;
	private UISprite chara;
	private UILabel word;

	private GameObject objNew;
	private GameObject objCosplay;
	private UILabel labelNameFirst;
	private UILabel labelNameLast;

	private GameObject objRare;
	private UILabel labelExplain;

	int displayRemainFrame;
	public int changeCosplayFrameCount = 120;
	int displayValue = -1;

	void Awake()
	{
		var label = transform.FindChild("Label/text").GetComponent<UILabel>();
		label.text = L10n.Get("新しいデータをダウンロードしているよ！\nつうしんかんきょうの良いところで待っててね！\n通信状況、回線、機種により時間がかかる場合があります。 [ffd800]目安時間：1～4分[-]");
	}

	void Start()
	{
		slider = transform.Find ("SliderView").GetComponent<UISlider> ();
		loadNum1 = transform.Find ("Sprite1").GetComponent<UISprite> ();
		loadNum10 = transform.Find ("Sprite10").GetComponent<UISprite> ();
		loadNum100 = transform.Find ("Sprite100").GetComponent<UISprite> ();
		objNew = transform.FindChild ("CosplayBoxBase/Background/New").gameObject;
		objCosplay = transform.FindChild ("CosplayBoxBase/CosplayImage").gameObject;

		objRare = transform.FindChild ("CosplayBoxBase/RareImage").gameObject;

		labelNameFirst = transform.FindChild ("CosplayBoxBase/NameFirst").GetComponent<UILabel> ();
		labelNameLast = transform.FindChild ("CosplayBoxBase/NameLast").GetComponent<UILabel> ();

		labelExplain = transform.FindChild ("WordLabel").GetComponent<UILabel> ();
		SetSliderValue (0.0f);
	}

	void Update ()
	{
		// Because of the post-decrement, the first entry appears on the second frame. After that
		// it changes every changeCosplayFrameCount + 2 frames, which is 122 at the default of 120.
		if (displayRemainFrame-- < 0) {
			SetCosplayView();
			displayRemainFrame = changeCosplayFrameCount;
		}
	}

	void UpdatePercentNumber()
	{
		// Floors the percent and splits it into digits. For example, 100 shows 1, 0, 0, while 5
		// shows only the ones sprite and sets the other two to None.
		var value = Mathf.FloorToInt (slider.value * 100);
		if (value == displayValue) {
			return;
		}
		displayValue = value;

		loadNum1.spriteName = string.Format ("score_num_{0}", value % 10);
		value /= 10;

		if (value > 0) {
			loadNum10.alpha = 1;
			loadNum10.spriteName = string.Format ("score_num_{0}", value % 10);
			value /= 10;
		} else {
			loadNum10.spriteName = "None";
		}

		if (value > 0) {
			loadNum100.alpha = 1;
			loadNum100.spriteName = string.Format ("score_num_{0}", value);
		} else {
			loadNum100.spriteName = "None";
		}
	}

	void SetCosplayView() {
		var list = GameData.masterData.GetList ("cosplay_base");
		// Random.Range with int bounds excludes the maximum, so every valid index can be picked.
		CosplayBase cosplay = (CosplayBase)list[Random.Range(0, list.Count)];

		var New = cosplay.new_flg;
		// Any positive new_flg shows the New badge; zero or a negative value hides it.
		if (New > 0) {
			objNew.SetActive (true);
		} else {
			objNew.SetActive (false);
		}

		AtlasChangeCosplay.Draw (objCosplay, cosplay, AtlasChangeCosplay.TYPE.Enable);
		objCosplay.SetActive (true);


		string rare = cosplay.imgRare;
		objRare.GetComponent<UISprite>().spriteName = rare;
		objRare.SetActive (true);

		string firstName = cosplay.name1;
		labelNameFirst.text = firstName;
		string lastName = cosplay.name2;
		labelNameLast.text = lastName;
		string text = cosplay.text;
		labelExplain.text = text;
	}

	public void SetSliderValue(float value)
	{
		if (slider.value == value) {
			return;
		}
		slider.value = value;
		UpdatePercentNumber ();
	}
}
