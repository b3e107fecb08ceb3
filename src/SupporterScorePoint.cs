/*
 * Shows a floating score rate above one of up to three supporters, then fades it out. A
 * StateMachine ticked through UpdateProxy moves from Construct, which finds the SpriteText,
 * collects its renderers, waits for the run scene and caches the supporter transforms, to
 * Initialize, which sets the text, position and opaque colour. It then goes to Rendering, which
 * follows the supporter and fades. ApplyScorePoint sets the rate and supporter number, then
 * re-enters Initialize and activates the object. The object hides itself when the fade ends or
 * after construction.
 */
using UnityEngine;

public class SupporterScorePoint : MonoBehaviourExtends
{
	enum State
	{
		Construct,
		Initialize,
		Rendering,
		Stop,
	}

	/// <summary>
	/// Indexed by supporterNo - 1, so supporter numbers run from 1 to 3. Slots 1 and 2 are null
	/// when those supporters don't exist.
	/// </summary>
	Transform[] supporterTransform = new Transform[3];
	StateMachine<State> stateMachine;
	Color beginColor = Color.white;
	Color endColor = Color.white;
	/// <summary>
	/// Seconds at full opacity, followed by outDulation seconds of fading to transparent.
	/// </summary>
	public float waitDulation = 0.5f;
	public float outDulation  = 0.5f;
	float scoreRate;
	int supporterNo;
	float elapsed;

	bool constructed;

	SpriteText rateText;
	SpriteRenderer[] rateRenderers;

	void Awake()
	{
		stateMachine = new StateMachine<State>();
		stateMachine.Add(State.Construct,  ConstructEnter,  ConstructUpdate);
		stateMachine.Add(State.Initialize, null, InitializeUpdate);
		stateMachine.Add(State.Rendering,  RenderingEnter,  RenderingUpdate);
		stateMachine.Add(State.Stop);
		stateMachine.SetState(State.Construct);
		UpdateProxy.Add(UpdateImpl);
	}

	void OnEnable()
	{
		if (stateMachine != null)
		{
			// After construction, re-enabling restarts the display rather than the setup.
			stateMachine.SetState(constructed ? State.Initialize : State.Construct);
			UpdateProxy.Add(UpdateImpl);
		}
	}

	void OnDisable()
	{
		stateMachine.SetState(State.Stop);
		stateMachine.Update();
		UpdateProxy.Remove(UpdateImpl);
	}

	void UpdateImpl()
	{
		stateMachine.Update();
	}

	public void ApplyScorePoint(int no, float rate)
	{
		scoreRate = rate;
		supporterNo = no;
		stateMachine.SetState(State.Initialize);
		gameObject.SetActive(true);
	}

	void ConstructEnter()
	{
		// アプリ終了時に生成されてDestroyされなかったケース対応
		if (GameData.userData == null)
		{
			Destroy(gameObject);
			return;
		}

		// ゲストアシストの場合は非表示
		int equipCharacterId = GameData.userData.GetInt(Api.Key.EquipCharacterID);
		// Destroy does not stop this method, so the colours below are still set during this call.
		if (equipCharacterId == 0)
		{
			Destroy(gameObject);
		}

		beginColor = Color.white;
		endColor = beginColor;
		endColor.a = 0f;
	}

	void ConstructUpdate()
	{
		rateText = transform.Find("BonusPointNumber02").GetComponent<SpriteText>();
		if (rateText == null)
		{
			return;
		}
		if (rateRenderers == null)
		{
			// A six-character placeholder makes the SpriteText create at least six child renderers
			// once its Start has run, so they can be collected for colouring. Collection then
			// continues next tick.
			rateText.text = "*12.34";
			rateRenderers = rateText.GetComponentsInChildren<SpriteRenderer>();
			return;
		}

		if (RunCommon.scene == null || !RunCommon.scene.initialized)
		{
			return;
		}

		// 補助索引をキャッシュ
		SupporterRunController support0 = RefCache.Get<SupporterRunController>("SupporterRunController");
		SupporterRunController support1 = RefCache.Get<SupporterRunController>("SupporterRunController2");
		SupporterRunController support2 = RefCache.Get<SupporterRunController>("SupporterRunController3");

		supporterTransform[0] = support0.transform;
		supporterTransform[1] = support1 ? support1.transform : null;
		supporterTransform[2] = support2 ? support2.transform : null;

		gameObject.SetActive(false);
		stateMachine.SetState(State.Initialize);
		constructed = true;
	}

	void InitializeUpdate()
	{
		// "#0.##" keeps at most two decimals, so 2 shows as "*2" and 12.345 as "*12.35".
		rateText.text = string.Format("*{0:#0.##}", scoreRate);
		UpdatePosition();
		for (int i = 0; i < rateRenderers.Length; ++i)
		{
			rateRenderers[i].color = beginColor;
		}
		stateMachine.SetState(State.Rendering);
	}

	void RenderingEnter()
	{
		elapsed = 0;
	}

	void RenderingUpdate()
	{
		// While the game is paused, the number neither moves nor fades.
		if (Time.timeScale == 0.0f)
		{
			return;
		}
		UpdatePosition();
		UpdateColor();

		// With the defaults, the object hides after 0.5 + 0.5 = 1 second.
		if (elapsed >= waitDulation + outDulation)
		{
			gameObject.SetActive(false);
		}
		else
		{
			elapsed += Time.deltaTime;
		}
	}

	void UpdatePosition()
	{
		Vector3 position = supporterTransform[supporterNo - 1].position;
		// Places the number 3 units above the supporter.
		position.y += 3;
		transform.position = position;
	}

	void UpdateColor()
	{
		if (elapsed <= waitDulation)
		{
			return;
		}
		// For example, elapsed 0.75 with wait 0.5 and out 0.5 gives rate 0.5, so the number is at
		// half alpha.
		float rate = (elapsed - waitDulation) / outDulation;
		Color color = Color.Lerp(beginColor, endColor, Mathf.Min(rate, 1.0f));
		for (int i = 0; i < rateRenderers.Length; ++i)
		{
			rateRenderers[i].color = color;
		}
	}
}
