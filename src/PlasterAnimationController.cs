/*
 * Fades a sprite from opaque white to transparent over one second at a fixed 0.9 scale, then
 * deactivates its own GameObject. Construct waits until a SpriteRenderer is found. After that,
 * every enable restarts at Run, which resets the color, scale and timer. Updates are skipped while
 * Time.timeScale is zero or less, so the fade pauses with the game. Disabling forces the Stop
 * state and makes sure the object itself ends up inactive.
 */
using UnityEngine;

public class PlasterAnimationController : MonoBehaviourExtends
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
	private SpriteRenderer spriteRenderer = null;

	// 色変更用.
	private float elapsedTime = 0.0f;
	private static readonly Color startColor = Color.white;
	private static readonly Color endColor = new Color(1f, 1f, 1f, 0f);
	private static readonly Vector3 maxScale = new Vector3(0.9f, 0.9f, 1.0f);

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
		//処理登録.
		UpdateProxy.Add(this.UpdateImpl);
	}

	//-------------------------------------
	// 有効化.
	//-------------------------------------
	private void OnEnable()
	{
		if(this.stateMachine != null)
		{
			// Constructed instances go straight to Run, so each reactivation replays the fade from
			// the start.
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
		
		//------------------
		//非アクティブ化.
		if(this.gameObject.activeSelf)
		{
			// If only the component was disabled, the whole GameObject is deactivated as well.
			this.gameObject.SetActive(false);
		}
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
		this.spriteRenderer = this.GetComponent<SpriteRenderer>();
		if(this.spriteRenderer != null)
		{
			this.stateMachine.SetState(State.Run);
		}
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
		this.spriteRenderer.color = Color.white;
		// Scale is set once per run and is not animated.
		this.transform.localScale = maxScale;
		this.elapsedTime = 0.0f;
	}
	private void RunUpdate()
	{
		this.elapsedTime += Time.deltaTime;

		// The fade lasts one second of deltaTime: after 0.5 s, t is 0.5 and alpha is 0.5. Once t
		// is clamped to 1, the object stops and deactivates.
		float t = Mathf.Clamp01(this.elapsedTime);
		if(t < 1.0f)
		{
			// 色の変更.
			this.spriteRenderer.color = Color.Lerp(startColor, endColor, t);
		}
		else
		{
			// 停止へ.
			this.stateMachine.SetState(State.Stop);

			//------------------
			//非アクティブ化.
			this.gameObject.SetActive(false);
		}
	}
}
