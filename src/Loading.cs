/*
 * Runs the loading screen: a slider with a three-digit percentage built from number sprites, a
 * two-frame character animation, and a tip window whose icon and frame follow the tip type.
 * Callers push progress through SetSliderValue and start the tip fetch with StartGetTips. The
 * fetched list is then paged by tapping the window. Once the slider is full and Time.time passes
 * MinLoadTime, the object destroys itself.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class Loading : MonoBehaviour
{
	enum TipsType { None, Hint, Event, New, Stage}

	[System.ComponentModel.Description("スライダー")]
	UISlider slider;

	[System.ComponentModel.Description("数字(１桁目)")]
	UISprite loadNum1;

	[System.ComponentModel.Description("数字(２桁目)")]
	UISprite loadNum10;

	[System.ComponentModel.Description("数字(３桁目)")]
	UISprite loadNum100;

	[System.ComponentModel.Description("アイコン")]
	UISprite icon;

	[System.ComponentModel.Description("白枠")]
	UISprite window;

	UIButton windowButton;

	[System.ComponentModel.Description("キャラクター画像")]
	UISprite chara;

	[System.ComponentModel.Description("メッセージ")]
	UILabel word;

	GameObject tapIcon;

	/// <summary>
	/// These let callers see whether the tip request was begun and has finished. OnClickTips
	/// ignores taps until it has finished.
	/// </summary>
	public bool connectionStarted { get; private set; }
	public bool connectionFinished { get; private set; }

	int displayCharaNo;
	int displayValue;

	const float MinLoadTime = 3.0f;

	/// <summary>
	/// For each tip type, the first entry is the icon sprite and the second is the window sprite.
	/// Type numbers outside this map fall back to None.
	/// </summary>
	private Dictionary<TipsType, List<string>> tipsLayout = new Dictionary<TipsType, List<string>>()
	{
		{ TipsType.None,  new List<string>() { "None", "mod_14" }},
		{ TipsType.Hint,  new List<string>() { "tip_jp", "mod_47" }},
		{ TipsType.Event, new List<string>() { "event_jp", "mod_11" }},
		{ TipsType.New,   new List<string>() { "new_tip_jp", "mod_01" }},
		{ TipsType.Stage, new List<string>() { "stage_tip_jp", "mod_48" }}
	};

	private List<Dictionary<string, object>> tipsList;
	private int tipsListCount;
	private int tipsCounter;

	void Awake()
	{
		// The tap hint stays hidden until SetTips shows a tip.
		tapIcon = transform.FindChild("TapAnimation").gameObject;

		tapIcon.SetActive(false);
	}

	void Start()
	{
		this.slider    = this.transform.Find("SliderView").GetComponent<UISlider>();
		this.loadNum1  = this.transform.Find("Sprite1").GetComponent<UISprite>();
		this.loadNum10 = this.transform.Find("Sprite10").GetComponent<UISprite>();
		this.loadNum100 = this.transform.Find("Sprite100").GetComponent<UISprite>();
		this.chara     = this.transform.Find("Chara").GetComponent<UISprite>();
		this.icon      = this.transform.Find("Icon").GetComponent<UISprite>();
		this.windowButton = this.transform.Find("Window").GetComponent<UIButton>();
		this.window    = this.transform.Find("Window").GetComponent<UISprite>();
		this.word      = this.transform.Find("WordLabel").GetComponent<UILabel>();

		this.word.text = string.Empty;

		this.displayCharaNo = 1;
		// -1 matches no percentage, so the first UpdatePercentageNumber call draws the digits even
		// at 0%.
		this.displayValue = -1;

		this.SetSliderValue(0.0f);

		this.icon.spriteName   = "None";
		this.window.spriteName = "None";

		BoxCollider boxCollider = this.transform.Find("Window").GetComponent<BoxCollider>();
		// The window's collider is sized to the screen's pixel width and height.
		boxCollider.size = new Vector3(Screen.width, Screen.height, 0.0f);

		UIEventListener.Get(this.window.gameObject).onClick = this.OnClickTips;

		this.connectionStarted = false;
		this.connectionFinished = false;
	}

	void Update()
	{
		this.UpdateAnimation();

		// Time.time counts from the start of the game, not from when this screen appeared.
		if (Time.time > MinLoadTime && this.slider.value >= 1.0f)
		{
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// Example: 0.47 gives 47, so ones is 7, tens is 4 and hundreds is "None"; 1.0 gives 100, drawn
	/// as 1, 0, 0. Higher digits become "None" when nothing is left, so 5% shows one digit.
	/// </summary>
	void UpdatePercentageNumber()
	{
		int value = Mathf.FloorToInt(this.slider.value * 100);

		if (this.displayValue == value) return;

		this.displayValue = value;


		this.loadNum1.spriteName = string.Format ("score_num_{0}", value % 10);
		value /= 10;

		if (value > 0)
		{
			this.loadNum10.alpha = 1.0f;
			this.loadNum10.spriteName = string.Format ("score_num_{0}", value % 10);
			value /= 10;
		}
		else
		{
			this.loadNum10.spriteName = "None";
		}

		if (value > 0)
		{
			this.loadNum100.alpha = 1.0f;
			this.loadNum100.spriteName = string.Format ("score_num_{0}", value);
		}
		else
		{
			this.loadNum100.spriteName = "None";
		}
	}

	void UpdateAnimation()
	{
	    // Alternates between 0 and 1 each whole second, picking sprite 1 or 2. The name is
	    // assigned only when the value changes.
	    int notChangeCount = Mathf.FloorToInt(Time.time) % 2;

		if (this.displayCharaNo != notChangeCount)
		{
			this.displayCharaNo = notChangeCount;
			this.chara.spriteName = string.Format("loadind2_chr{0}", this.displayCharaNo + 1);
		}
	}

	/// <summary>
	/// Fetches one announcement, turns "&lt;br&gt;" into newlines, and picks icon and window
	/// sprites by its type, falling back to None.
	/// </summary>
	IEnumerator GetTips()
	{
		RequestController request = RequestController.Create(global::Api.RequestApi.LoadingAnnounce);
		request.errorDialogParent = this.transform.parent.gameObject;

		yield return StartCoroutine(request.SendRequest());

		var apiResult = request.apiResult;

		this.word.text = apiResult["text"].ToString().Replace("<br>", "\n");
		var type = (TipsType)apiResult["type"].ToInt();

		if (!this.tipsLayout.ContainsKey(type))
		{
			type = TipsType.None;
		}
		this.icon.spriteName   = this.tipsLayout[type][0];
		this.window.spriteName = this.tipsLayout[type][1];

		this.connectionFinished = true;
	}

	public void SetSliderValue(float value)
	{
		// Skipping equal values also skips the digit redraw.
		if (this.slider.value == value) return;

		this.slider.value = value;

		this.UpdatePercentageNumber();
	}

	/// <summary>
	/// Resets connectionFinished before the coroutine, started by name, so taps are ignored until
	/// the new list is in.
	/// </summary>
	public void StartGetTips()
	{
		this.connectionStarted = true;
		this.connectionFinished = false;
		StartCoroutine("GetTipsList");
	}

	IEnumerator GetTipsList()
	{
		RequestController request = RequestController.Create(global::Api.RequestApi.LoadingAnnounceList);
		request.errorDialogParent = this.transform.parent.gameObject;

		yield return StartCoroutine(request.SendRequest());

		var apiResult = request.apiResult;

		this.tipsList = Util.ConvertListObjectToDictionary((List<object>)apiResult["tips_list"]);

		// The count is cached here, and SetTips compares the counter against it.
		this.tipsCounter   = 0;
		this.tipsListCount = this.tipsList.Count;

		SetTips();

		this.connectionFinished = true;
	}

	public void OnClickTips(GameObject go)
	{
		// Taps before the list has loaded are dropped without moving the counter.
		if(!this.connectionFinished) return;

		this.tipsCounter ++;
		this.SetTips();
	}

	void SetTips()
	{
		if (this.tipsList == null) return;
		if (this.tipsListCount == 0) return;

		// The counter wraps: with 3 tips, taps go 0, 1, 2, 0. A missing or empty list leaves the
		// window unchanged.
		if (this.tipsCounter >= this.tipsListCount)
		{
			this.tipsCounter = 0;
		}

		TipsType type = (TipsType)this.tipsList[this.tipsCounter]["type"].ToInt();

		if (!this.tipsLayout.ContainsKey(type))
		{
			type = TipsType.None;
		}

		this.icon.spriteName   = this.tipsLayout[type][0];
		this.window.spriteName = this.tipsLayout[type][1];

		// All four button states get the window sprite, so the UIButton keeps the same frame on
		// hover and press.
		this.windowButton.hoverSprite    = this.tipsLayout[type][1];
		this.windowButton.pressedSprite  = this.tipsLayout[type][1];
		this.windowButton.disabledSprite = this.tipsLayout[type][1];
		this.windowButton.normalSprite   = this.tipsLayout[type][1];

		this.word.text = this.tipsList[this.tipsCounter]["text"].ToString().Replace("<br>", "\n");

		tapIcon.SetActive(true);
	}
}
