/*
 * Damps a 2D rigidbody's horizontal velocity when it touches an object tagged "Ground", using the
 * friction of its collider's shared physics material. A state machine, stepped each frame through
 * UpdateProxy, first waits for that material and caches its friction, then arms hitAction. The
 * collision callbacks forward to hitAction, which disarms itself after applying friction once.
 * Leaving a Ground collider re-arms it, so friction is applied once per landing rather than on
 * every frame of contact.
 */
using UnityEngine;

/// <summary>GroundFriction</summary>
public class GroundFriction
	: MonoBehaviourExtends
{
	private enum State
	{
		Construct,
		Initialize,
		Wait,
	}

	private StateMachine<State> stateMachine;
	/// <summary>
	/// Null means disarmed. When armed it holds HitOtherObject, and the collision callbacks call it
	/// only while it is set.
	/// </summary>
	private System.Action<Collision2D> hitAction;
	private bool constructed;

	private float friction;

	////////////////////////////////////////////////////////////////

	private void Awake()
	{
		// ステートマシン準備.
		this.stateMachine = new StateMachine<State>();
		// Construct stays active, its update retrying until a collider with a shared physics
		// material is found, then moves on to Initialize.
		this.stateMachine.Add(State.Construct, ConstructEnter, ConstructUpdate, ConstructExit);
		this.stateMachine.Add(State.Initialize, InitializeEnter, InitializeUpdate, null);
		this.stateMachine.Add(State.Wait, WaitEnter, null, null);
		this.stateMachine.SetState(State.Construct);
		UpdateProxy.Add(this.UpdateImpl);
	}

	private void OnCollisionEnter2D(Collision2D other)
	{
		if (this.hitAction != null)
		{
			this.hitAction(other);
		}
	}

	/// <summary>
	/// Stay also forwards, so a contact that is already under way when the component becomes armed
	/// still applies friction.
	/// </summary>
	private void OnCollisionStay2D(Collision2D other)
	{
		if (this.hitAction != null)
		{
			this.hitAction(other);
		}
	}

	private void OnCollisionExit2D(Collision2D other)
	{
		if (other.gameObject.tag.Equals("Ground") == false)
		{
			return;
		}
		// Re-arms after leaving the ground so the next landing damps velocity again. Exits from
		// colliders with other tags change nothing.
		this.hitAction = this.HitOtherObject;
	}

	private void OnEnable()
	{
		if (this.stateMachine != null)
		{
			// Once constructed, re-enabling skips the material lookup and restarts from
			// Initialize, which disarms and then re-arms through Wait.
			this.stateMachine.SetState(this.constructed ? State.Initialize : State.Construct);
			UpdateProxy.Add(this.UpdateImpl);
		}
	}

	private void OnDisable()
	{
		UpdateProxy.Remove(this.UpdateImpl);
	}

	private void UpdateImpl()
	{
		this.stateMachine.Update();	// ステート更新.
	}

	////////////////////////////////////////////////////////////////

	/// <summary>ConstructEnter</summary>
	private void ConstructEnter()
	{
		this.hitAction = null;
	}

	/// <summary>ConstructUpdate</summary>
	private void ConstructUpdate()
	{
		var collider = this.GetComponent<Collider2D>();
		if ((bool)(Object)collider == false)
		{
			return;
		}
		var material = collider.sharedMaterial;
		if ((bool)(Object)material == false)
		{
			return;
		}

		// 摩擦値を記憶しておく.
		this.friction = material.friction;
		this.stateMachine.SetState(State.Initialize);
	}

	/// <summary>ConstructExit</summary>
	private void ConstructExit()
	{
		this.constructed = true;
	}

	/// <summary>InitializeEnter</summary>
	private void InitializeEnter()
	{
		this.hitAction = null;
	}

	/// <summary>InitializeUpdate</summary>
	private void InitializeUpdate()
	{
		this.stateMachine.SetState(State.Wait);
	}

	/// <summary>WaitEnter</summary>
	private void WaitEnter()
	{
		this.hitAction = this.HitOtherObject;
	}

	/// <summary>床に触れたら、摩擦を適用する。</summary>
	/// <param name="other">Other.</param>
	private void HitOtherObject(Collision2D other)
	{
		// 床以外に触れたら終わり.
		if (other.gameObject.tag.Equals("Ground") == false)
		{
			return;
		}

		// Disarming before applying keeps OnCollisionStay2D from damping the velocity again on
		// every frame the contact lasts.
		this.hitAction = null;
		this.ApplyFriction();
	}

	////////////////////////////////////////////////////////////////

	/// <summary>Rigidbodyに摩擦を適用させる。</summary>
	private void ApplyFriction()
	{
		// 摩擦のルールは
		// X の移動成分に対して
		// rigidbody.X(移動成分) *= (1 - friction)
		// で、物理っぽい。
		var velocity = this.rigidbody2D.velocity;
		// Example: friction 0.4 and x velocity 10 give 10 * 0.6 = 6, and y is untouched. Friction
		// 0 leaves the velocity unchanged.
		velocity.x *= 1.0f - this.friction;
		this.rigidbody2D.velocity = velocity;
	}
}
