/*
 * Grows a sprite from quarter to full scale while fading it to transparent over a quarter second,
 * then returns the object to its prefab pool. The SpriteRenderer is fetched lazily through a
 * caching property. Awake already applies the start scale and color. Every enable after
 * construction restarts at Run, which resets the timer, scale and color. Updates are skipped while
 * Time.timeScale is zero or less.
 */
using UnityEngine;

public class SmogEffectController : MonoBehaviourExtends
{
	// ステートマシン.
	private StateMachine<State> stateMachine;		// ステートマシン.

	// 状態
	private enum State
	{
		Construct,		// リソース構築待ち.
		Run,			// 実行.
		Stop,			// 停止.
	}

	// コンストラクトフラグ.
	private bool constructed = false;

	// 色変更用.
	private float elapsedTime = 0.0f;
	private static readonly Color endColor = new Color(1f, 1f, 1f, 0f);
	private static readonly Vector3 startScale = new Vector3(0.25f, 0.25f, 1.0f);
	private static readonly Vector3 endScale = new Vector3(1.0f, 1.0f, 1.0f);

	private SpriteRenderer spriteRenderer__ = null;
	private SpriteRenderer spriteRenderer
	{
		get
		{
			if (this.spriteRenderer__ == null)
				this.spriteRenderer__ = this.GetComponent<SpriteRenderer>();
			return this.spriteRenderer__;
		}
	}

	//-------------------------------------
	// 初期化.
	//-------------------------------------
	private void Awake()
	{
		// ステートマシンの構築.
		this.stateMachine = new StateMachine<State>();
		this.stateMachine.Add(State.Construct, null, this.ConstructUpdate, this.ConstructExit);
		this.stateMachine.Add(State.Run, this.RunEnter, this.RunUpdate, null);
		this.stateMachine.Add(State.Stop, null, null, null);
		this.stateMachine.SetState(State.Construct);

		//------------------
		// 初期化.
		this.elapsedTime = 0f;
		this.transform.localScale = startScale;
		this.spriteRenderer.color = Color.white;

		//------------------
		//処理登録.
		UpdateProxy.Add(this.UpdateImpl);
	}

	//-------------------------------------
	// 有効化.
	//-------------------------------------
	private void OnEnable()
	{
		if (this.stateMachine != null)
		{
			// Re-enabling a constructed instance restarts the grow-and-fade from the beginning.
			this.stateMachine.SetState((this.constructed) ? State.Run : State.Construct);

			//------------------
			//処理登録.
			UpdateProxy.Add(this.UpdateImpl);
		}
	}

	//-------------------------------------
	// 無効化.
	//-------------------------------------
	private void OnDisable()
	{
		this.stateMachine.SetState(State.Stop);
		this.stateMachine.Update();

		//------------------
		//処理登録解除.
		UpdateProxy.Remove(this.UpdateImpl);
	}

	//-------------------------------------
	// 更新処理.
	//-------------------------------------
	private void UpdateImpl()
	{
		// ポーズ中、バトルオーバーは何もしない.
		if (Time.timeScale <= 0.0f)
			return;

		// 状態の更新.
		this.stateMachine.Update();
	}

	//-------------------------------------
	// 参照構築.
	//-------------------------------------
	private void ConstructUpdate()
	{
		// 参照取得.
		if (this.spriteRenderer == null)
			return;

		this.stateMachine.SetState(State.Run);
	}

	//-------------------------------------
	// 参照構築完了.
	//-------------------------------------
	private void ConstructExit()
	{
		this.constructed = true;
	}

	//-------------------------------------
	// 実行
	//-------------------------------------
	private void RunEnter()
	{
		this.elapsedTime = 0.0f;
		this.transform.localScale = startScale;
		this.spriteRenderer.color = Color.white;
	}
	private void RunUpdate()
	{
		// The factor 4 makes the effect last 0.25 s. Example: after 0.1 s, t is 0.4, giving scale
		// 0.25 + 0.75 * 0.4 = 0.55 and alpha 0.6.
		float t = Mathf.Clamp01(this.elapsedTime * 4f);
		this.transform.localScale = Vector3.Lerp(startScale, endScale, t);
		this.spriteRenderer.color = Color.Lerp(Color.white, endColor, t);
		// Time advances after drawing, so the first Run frame shows exactly the start scale and
		// color.
		this.elapsedTime += Time.deltaTime;

		// Clamp01 yields exactly 1.0 once elapsedTime * 4 reaches 1, so this exact comparison
		// holds from that point on.
		if(t == 1.0f)
		{
			PoolContainer.ReleaseToPrefabPools(this.gameObject);
		}
	}
}
