/*
 * Handles a collectible sweet. When a trigger touches the player, its shadow or a matching
 * supporter, it awards score, fire points and medals to RunCommon.scene, plays a catch sound and
 * deactivates itself. A state machine stepped through UpdateProxy moves through four states.
 * Construct waits for camera, scene and player and derives the drop flag, sound name and score
 * label. Refresh waits out a resurrection. Initialize gathers supporter names, caches values from
 * SweetsParameters and registers with a parent set. Stop ends the sequence. A static table of
 * supporter object names is shared by every instance.
 */
using System;
using System.Linq;

using UnityEngine;

public class SweetsController : MonoBehaviourExtends
{
	public SweetsBase.SweetsType sweetsType;
	public SEType seType;

	/// <summary>ステートの種類。</summary>
	private enum State
	{
		Construct,
		Refresh,
		Initialize,
		Stop,
	}

	/// <summary> ドロップスイーツのサポーターのゲームオブジェクト名 </summary>
	private static string[] supportersName = null;

	public Sprite[] effects;
	private String catchSE = String.Empty;
	private int currentScore = 0;
	private int currentFirePoint = 0;
	private int currentMedal = 0;
	[Range(0, 100)]
	public float additionalEffectsRate = 0;
	public Sprite[] additionalEffects;
	private String addScoreName = String.Empty;
	/// <summary>
	/// -1 means no extra effect for this run. Otherwise it is an index into additionalEffects,
	/// redrawn in each InitializeEnter.
	/// </summary>
	private int additionalEffectIndex = -1;

	/// <summary>ステートマシン。</summary>
	private StateMachine<State> stateMachine;

	private SweetsSetController sweetsSet;
	/// <summary>コンストラクト済みか。</summary>
	private bool constructed;
	/// <summary>
	/// Set once this drop sweet has gathered supporter names. It is never cleared, so later reuses
	/// skip that pass.
	/// </summary>
	private bool initialized;
	private bool isDropSweets;
	/// <summary>
	/// Set once a resurrection has been waited out. It is never cleared, so that wait happens at
	/// most once per instance.
	/// </summary>
	private bool refreshed;

	private SpriteRenderer spriteRenderer;
	////////////////////////////////////////////////////////////////

	/// <summary>Awake</summary>
	private void Awake()
	{
		// ステートマシン準備.
		this.stateMachine = new StateMachine<State>();
		this.stateMachine.Add(State.Construct, this.ConstructEnter, this.ConstructUpdate, this.ConstructExit);
		this.stateMachine.Add(State.Refresh, null, this.RefreshUpdate, null);
		this.stateMachine.Add(State.Initialize, this.InitializeEnter, this.InitializeUpdate, null);
		this.stateMachine.Add(State.Stop, null, null, null);
		this.stateMachine.SetState(State.Construct);

		UpdateProxy.Add(this.UpdateImpl);
		this.spriteRenderer = GetComponent<SpriteRenderer>();
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		this.HitOtherObject(other);
	}

	private void OnTriggerStay2D(Collider2D other)
	{
		this.HitOtherObject(other);
	}

	private void OnEnable()
	{
		if (this.stateMachine != null)
		{
			// Re-enabling skips Construct and goes through Refresh. It also restores the physics
			// and sprite that a catch or OnDisable turned off.
			this.stateMachine.SetState(this.constructed ? State.Refresh : State.Construct);
			UpdateProxy.Add(this.UpdateImpl);

			this.rigidbody2D.simulated = true;
			this.spriteRenderer.enabled = true;
		}
	}

	private void OnDisable()
	{
		// The machine is set to Stop and stepped once here, because UpdateProxy stops stepping it
		// after the next line.
		this.stateMachine.SetState(State.Stop);
		this.stateMachine.Update();
		UpdateProxy.Remove(this.UpdateImpl);

		this.rigidbody2D.simulated = false;
		this.spriteRenderer.enabled = false;
		this.gameObject.SetActive(false);
	}

	private void OnDestroy()
	{
		UpdateProxy.Remove(this.UpdateImpl);
		this.stateMachine.Clear();
		this.stateMachine = null;
		// Clears the shared name table for all instances. A later ConstructEnter allocates a fresh
		// one whose entries are null.
		supportersName = null;
	}

	private void UpdateImpl()
	{
		this.stateMachine.Update();	// ステート更新.
	}

	////////////////////////////////////////////////////////////////

	/// <summary>ConstructEnter</summary>
	private void ConstructEnter()
	{
		// Allocates only when no table exists. Its entries stay null until a drop sweet
		// initializes.
		if (supportersName == null)
		{
			supportersName = new string[3];
		}
	}

	/// <summary>ConstructUpdate</summary>
	private void ConstructUpdate()
	{
		// Stays in Construct, retrying each frame, while Util.AnyNull reports any of camera, scene
		// or player.
		if (Util.AnyNull(new object[] { RunCommon.camera, RunCommon.scene, RunCommon.player }))
		{
			return;
		}
		this.isDropSweets = false;
		// Every listed type, including the gem, medal and Grilled types, marks a drop sweet. Any
		// other type is a non-drop sweet, which supporters cannot catch and which skips the
		// supporter-name pass.
		switch (sweetsType)
		{
			case SweetsBase.SweetsType.Yumergy:
			case SweetsBase.SweetsType.BuriBuri:
			case SweetsBase.SweetsType.RedPant:
			case SweetsBase.SweetsType.Heart:
			case SweetsBase.SweetsType.DropSweetsLv1:
			{
				this.isDropSweets = true;
				break;
			}
			case SweetsBase.SweetsType.DropSweetsLv2:
			{
				this.isDropSweets = true;
				break;
			}
			case SweetsBase.SweetsType.DropSweetsLv3:
			{
				this.isDropSweets = true;
				break;
			}
			case SweetsBase.SweetsType.DropSweetsLv4:
			{
				this.isDropSweets = true;
				break;
			}
			case SweetsBase.SweetsType.GemLv1:
			case SweetsBase.SweetsType.GemLv2:
			case SweetsBase.SweetsType.GemLv3:
			case SweetsBase.SweetsType.DropMedalLv1:
			case SweetsBase.SweetsType.DropMedalLv2:
			case SweetsBase.SweetsType.DropMedalLv3:
			case SweetsBase.SweetsType.Grilled:
			{
				this.isDropSweets = true;
				break;
			}
		}
		// Any SE type not listed falls back to "SweetsS".
		switch (this.seType)
		{
			case SEType.S:
			{
				this.catchSE = "SweetsS";
				break;
			}
			case SEType.M:
			{
				this.catchSE = "SweetsM";
				break;
			}
			case SEType.L:
			{
				this.catchSE = "SweetsL";
				break;
			}
			case SEType.LL:
			{
				this.catchSE = "SweetsLL";
				break;
			}
			case SEType.Medal:
			{
				this.catchSE = "Money";
				break;
			}
			case SEType.Curry:
			{
				this.catchSE = "ItemBounce";
				break;
			}
			default:
			{
				this.catchSE = "SweetsS";
				break;
			}
		}
		// The named special types get their own score label; every other type falls back to
		// this.ToString().
		switch (sweetsType)
		{
			case SweetsBase.SweetsType.Heart:
			{
				this.addScoreName = "Heart";
				break;
			}
			case SweetsBase.SweetsType.BuriBuri:
			{
				this.addScoreName = "BuriBuri";
				break;
			}
			case SweetsBase.SweetsType.Yumergy:
			{
				this.addScoreName = "Yumergy";
				break;
			}
			case SweetsBase.SweetsType.GemLv1:
			{
				this.addScoreName = "GemLv1";
				break;
			}
			case SweetsBase.SweetsType.GemLv2:
			{
				this.addScoreName = "GemLv2";
				break;
			}
			case SweetsBase.SweetsType.GemLv3:
			{
				this.addScoreName = "GemLv3";
				break;
			}
			case SweetsBase.SweetsType.RedPant:
			{
				this.addScoreName = "RedPant";
				break;
			}
			case SweetsBase.SweetsType.Grilled:
			{
				this.addScoreName = "Grilled";
				break;
			}
			default:
			{
				this.addScoreName = this.ToString();
				break;
			}
		}
		this.stateMachine.SetState(State.Refresh);
	}

	/// <summary>ConstructExit</summary>
	private void ConstructExit()
	{
		this.constructed = true;
	}

	private void RefreshUpdate()
	{
		if (RunCommon.scene == null)
		{
			return;
		}
		// After a resurrection, the first Refresh stays here until the player exists. The
		// following update then moves on to Initialize. Without a resurrection it moves on at
		// once.
		if (this.refreshed == false && RunCommon.scene.resurrected)
		{
			this.refreshed = RunCommon.player != null;
		}
		else
		{
			this.stateMachine.SetState(State.Initialize);
		}
	}

	/// <summary>InitializeEnter</summary>
	private void InitializeEnter()
	{
		// Every initialization restores unit scale.
		if (this.transform.localScale != Vector3.one)
		{
			this.transform.localScale = Vector3.one;
		}

		// additionalEffectsRate パーセントの確率で抽選します
		if (Util.TrueOrFalse(this.additionalEffectsRate / 100f))
		{
			// エフェクトのインデックスを準備します
			this.additionalEffectIndex = UnityEngine.Random.Range(0, this.additionalEffects.Length);
		}
		else
		{
			this.additionalEffectIndex = -1;
		}
	}
	/// <summary>InitializeUpdate</summary>
	private void InitializeUpdate()
	{
		// シーンを待つ.
		if (RunCommon.scene == null)
		{
			return;
		}
		if (RunCommon.scene.initialized == false)
		{
			return;
		}
		// A drop sweet spends its first pass copying the names of up to three supporters from
		// RefCache, leaving an entry unchanged when that supporter is absent. It returns so the
		// values are cached on the next frame.
		if (this.initialized == false && this.isDropSweets)
		{
			SupporterRunController supporterRunController1 = RefCache.Get<SupporterRunController>("SupporterRunController");
			SupporterRunController supporterRunController2 = RefCache.Get<SupporterRunController>("SupporterRunController2");
			SupporterRunController supporterRunController3 = RefCache.Get<SupporterRunController>("SupporterRunController3");
			if (supporterRunController1 != null)
			{
				supportersName[0] = supporterRunController1.gameObject.name;
			}
			if (supporterRunController2 != null)
			{
				supportersName[1] = supporterRunController2.gameObject.name;
			}
			if (supporterRunController3 != null)
			{
				supportersName[2] = supporterRunController3.gameObject.name;
			}
			this.initialized = true;
			return;
		}
		// Values are cached here once per initialization, so catches use the parameters and
		// tutorial flag as they stood at that moment.
		this.currentScore = this.GetCurrentScore();
		this.currentFirePoint = this.GetCurrentFirePoint();
		this.currentMedal = this.GetCurrentMedal();
		// The grandparent's SweetsSetController, if one exists, is told of this sweet and its
		// score, so it can pay a set bonus once every registered child is counted down.
		if (this.transform.parent != null
			&& this.transform.parent.parent != null)
		{
			this.sweetsSet = this.transform.parent.parent.GetComponent<SweetsSetController>();
			if (this.sweetsSet != null)
			{
				this.sweetsSet.CountUpChild(this.currentScore);
			}
		}
		this.stateMachine.SetState(State.Stop);
	}

	/// <summary>プレイヤーかサポーターに触れられたら、取得される。</summary>
	/// <param name="other">Other.</param>
	private void HitOtherObject(Collider2D other)
	{
		// A caught or disabled sweet has simulation off, so further trigger calls are ignored.
		if (this.rigidbody2D.simulated == false)
		{
			return;
		}

		// The player and its shadow collect every type; a supporter collects only drop sweets, and
		// only when its name matches a stored supporter name. When CatchByPlayer returns early,
		// the sweet is still hidden and its physics turned off, but no score is given.
		if (("Player").Equals(other.tag) || ("Shadow").Equals(other.tag))
		{
			this.CatchByPlayer();
			this.rigidbody2D.simulated = false;
			this.spriteRenderer.enabled = false;
			return;
		}
		if (this.isDropSweets == false)
		{
			return;
		}
		if ("Supporter".Equals(other.tag) == false)
		{
			return;
		}
		// Example: a match at index 1 passes supporterNo 2.
		for (var i = 0; i < supportersName.Length; i++)
		{
			if (other.name.Equals(supportersName[i]))
			{
				this.CatchBySupporter(i + 1);
				this.rigidbody2D.simulated = false;
				this.spriteRenderer.enabled = false;
				return;
			}
		}
	}

	////////////////////////////////////////////////////////////////

	/// <summary>プレイヤーに捉えられたときの処理.</summary>
	private void CatchByPlayer()
	{
		if (Util.AnyNull(new object[] { RunCommon.scene, RunCommon.player }))
		{
			return;
		}

		if (RunCommon.player.IsDead())
		{
			return;
		}

		var scene = RunCommon.scene;
		var player = RunCommon.player;
		// Effects play only while the player's particle effect is enabled. Each sprite in effects
		// plays, followed by the drawn extra sprite, if any.
		if (player.effect.particle.enabled)
		{
			var particle = player.effect.particle;
			if (particle != null)
			{
				for (int i = 0; i < this.effects.Length; i++)
				{
					particle.Generate(this.effects[i]);
				}

				// 付加エフェクトがあれば、独自に再生します
				if (this.additionalEffectIndex >= 0)
				{
					particle.Generate(this.additionalEffects[this.additionalEffectIndex]);
				}
			}
		}

		// RedPant adds no score but still reports its label. Types not listed also count as one
		// sweet.
		switch (this.sweetsType)
		{
			case SweetsBase.SweetsType.Yumergy:
			case SweetsBase.SweetsType.BuriBuri:
			case SweetsBase.SweetsType.Heart:
			case SweetsBase.SweetsType.GemLv1:
			case SweetsBase.SweetsType.GemLv2:
			case SweetsBase.SweetsType.GemLv3:
			case SweetsBase.SweetsType.Grilled:
			{
				scene.AddScore(this.currentScore, this.addScoreName, this.sweetsType);
				break;
			}
			case SweetsBase.SweetsType.RedPant:
			{
				scene.AddScore(0, this.addScoreName, this.sweetsType);
				break;
			}
			default:
			{
				scene.AddScore(this.currentScore, this.addScoreName, this.sweetsType);
				scene.AddSweetsCount(1);
				break;
			}
		}

		// Fire points and medals are added only when they are positive.
		if (this.currentFirePoint > 0)
		{
			scene.AddFirePoint(this.currentFirePoint);
		}
		if (this.currentMedal > 0)
		{
			scene.AddMedal(this.currentMedal);
		}
		if (this.sweetsSet != null)
		{
			this.sweetsSet.CountDownChild();
		}
		// Deactivating runs OnDisable, which moves to Stop and unregisters the update.
		AudioPlayer.PlaySingleSE(this.catchSE);
		this.gameObject.SetActive(false);
		return;
	}

	/// <summary>サポーター捉えられたときの処理.</summary>
	/// <param name="supporterNo">Supporter no.</param>
	private void CatchBySupporter(int supporterNo)
	{
		var scene = RunCommon.scene;
		// Example: supporter 2 catching a sweet labelled "Heart" gives source "Supporter2(Heart)".
		var source = "Supporter" + supporterNo + "(" + this.addScoreName + ")";
		// Heart, BuriBuri, Yumergy and unlisted types score double under the supporter label. Gems
		// and Grilled score their normal value under their own label, and RedPant scores zero.
		switch (this.sweetsType)
		{
			case SweetsBase.SweetsType.Yumergy:
			case SweetsBase.SweetsType.BuriBuri:
			case SweetsBase.SweetsType.Heart:
			{
				scene.AddScore(this.currentScore * 2, source, this.sweetsType);
				break;
			}
			case SweetsBase.SweetsType.GemLv1:
			case SweetsBase.SweetsType.GemLv2:
			case SweetsBase.SweetsType.GemLv3:
			case SweetsBase.SweetsType.Grilled:
			{
				scene.AddScore(this.currentScore, this.addScoreName, this.sweetsType);
				break;
			}
			case SweetsBase.SweetsType.RedPant:
			{
				scene.AddScore(0, this.addScoreName, this.sweetsType);
				break;
			}
			default:
			{
				scene.AddScore(this.currentScore * 2, source, this.sweetsType);
				scene.AddSweetsCount(1);
				break;
			}
		}
		// Medals are added when non-zero. A supporter catch adds no fire points.
		if (this.currentMedal != 0)
		{
			scene.AddMedal(this.currentMedal);
		}
		AudioPlayer.PlaySingleSE(this.catchSE);
		this.gameObject.SetActive(false);
	}

	////////////////////////////////////////////////////////////////

	/// <summary>このスイーツを食べたときのスコア追加値を取得する。</summary>
	/// <returns>スコア。</returns>
	private int GetCurrentScore()
	{
		var value = SweetsParameters.GetScore(this.sweetsType);
		var valueExtra = 0f;
		switch (this.sweetsType)
		{
			case SweetsBase.SweetsType.Heart:
			{
				valueExtra = EffectUtil.GetValue(EffectBase.Type.FallObject_Heart);
				break;
			}
			case SweetsBase.SweetsType.BuriBuri:
			{
				valueExtra = EffectUtil.GetValue(EffectBase.Type.FallObject_BuriBuri);
				break;
			}
			case SweetsBase.SweetsType.Yumergy:
			{
				valueExtra = EffectUtil.GetValue(EffectBase.Type.FallObject_Yumergy);
				break;
			}
			default:
			{
				return value;
			}
		}
		// Takes the larger of the base score and the effect value, floored. Example: base 100 and
		// effect 150.7 give 150. All other types return the base score unchanged.
		return Mathf.FloorToInt(Mathf.Max(value, valueExtra));
	}

	/// <summary>このスイーツを食べたときのファイア追加値を取得する。</summary>
	/// <returns>ファイア。</returns>
	private int GetCurrentFirePoint()
	{
		// In the tutorial, drop sweets give no fire points and all others give 1, whatever the
		// table says.
		if (RunCommon.scene.tutorialFlag)
		{
			return this.isDropSweets ? 0 : 1;
		}
		return SweetsParameters.GetFirePoint(this.sweetsType);
	}

	/// <summary>このスイーツを食べたときの増えるメダル数を取得する。</summary>
	/// <returns>メダル数。</returns>
	private int GetCurrentMedal()
	{
		if (RunCommon.scene.tutorialFlag)
		{
			// The tutorial gives no medals.
			return 0;
		}
		return SweetsParameters.GetMedal(this.sweetsType);
	}
}
