/*
 * Shows download progress on a slider with a percentage built from up to three digit sprites. At
 * Awake it puts the texture named through L10n onto the Loading atlas material.
 */
using UnityEngine;

public class DownloadProgress : MonoBehaviour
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

	int displayValue = -1;

	void Awake()
	{
		var lang = L10n.Get ("Loading_jp");
		var path = string.Format ("Atlas/{0}", lang);
		var prefasPath = "Atlas/L10n/Loading_jp";
		var tex = Resources.Load<Texture2D> (path);
		var prefabs = Resources.Load<GameObject> (prefasPath);
		// Sets the texture on the atlas prefab's material, so sprites drawn with that atlas use
		// it.
		prefabs.GetComponent<UIAtlas>().spriteMaterial.SetTexture ("_MainTex", tex);
	}

	void Start()
	{
		slider = transform.Find ("SliderView").GetComponent<UISlider> ();
		loadNum1 = transform.Find ("Sprite1").GetComponent<UISprite> ();
		loadNum10 = transform.Find ("Sprite10").GetComponent<UISprite> ();
		loadNum100 = transform.Find ("Sprite100").GetComponent<UISprite> ();
		SetSliderValue (0.0f);
	}

	void UpdatePercentNumber()
	{
		// Floors the percent and splits it into digits. For example, 0.678 gives 67: the ones
		// sprite shows 7, the tens sprite 6, and the hundreds sprite is set to None.
		var value = Mathf.FloorToInt (slider.value * 100);
		// Sprite names are rewritten only when the floored percent changes.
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

	public void SetSliderValue(float value)
	{
		// An unchanged value returns early, so the digit sprites refresh only on a real change.
		if (slider.value == value) {
			return;
		}
		slider.value = value;
		UpdatePercentNumber ();
	}
}
