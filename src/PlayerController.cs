using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviourExtends
{
	/// <summary>Tag of the player's GameObject.</summary>
	public const string Tag = "Player";

	/// <summary>
	/// Counts elapsed time up against a duration that can be extended while it runs, with an
	/// optional initial wait. A duration of zero means idle. isActive stays true until elapsed
	/// reaches duration, and the Update call after that resets all three values to zero.
	/// </summary>
	private class ActiveTimer
	{
		public float elapsed { get; private set; }

		public float duration { get; private set; }

		public bool isActive
		{
			get
			{
				return this.elapsed < this.duration;
			}
		}

		public bool isWait
		{
			get
			{
				return this.elapsed < this.waitTime;
			}
		}

		public float waitTime { get; private set; }

		public void Initialize()
		{
			this.elapsed = 0f;
			this.duration = 0f;
			this.waitTime = 0f;
		}

		/// <summary>
		/// Only an idle timer (duration 0) takes the wait, which is added in front of the time. A
		/// fresh TimeExtension(5, 2) gives duration 7 and waitTime 2, so isWait holds for the first
		/// 2 s and isActive for 7 s. On a running timer the wait is ignored and only the end moves:
		/// duration 7 plus TimeExtension(3) becomes 10.
		/// </summary>
		public void TimeExtension(float time, float wait = 0f)
		{
			if (this.duration == 0f)
			{
				this.duration += wait;
				this.waitTime = wait;
			}
			this.duration += time;
		}

		/// <summary>
		/// Advances by Time.deltaTime, which inside FixedUpdate is the fixed step. Most timers here
		/// are ticked from FixedUpdate; the glide timer is ticked from Update. Once elapsed has
		/// reached duration, the next call resets the timer instead of advancing it, so callers
		/// check isActive before calling Update.
		/// </summary>
		public void Update()
		{
			if (this.elapsed < this.duration)
			{
				this.elapsed += Time.deltaTime;
			}
			else
			{
				this.elapsed = 0f;
				this.duration = 0f;
				this.waitTime = 0f;
			}
		}
	}

	/// <summary>
	/// Seconds a touch must be held before InputSpin reports a spin rather than a tap.
	/// </summary>
	public float tapInterval = 0.5f;

	/// <summary>
	/// Upward velocity of the first jump. InnerAwake resets it to defaultFirstJumpForce, and the
	/// SingleJumpUp skill raises it to firstJumpPowerForce.
	/// </summary>
	public float firstJumpForce = 27.5f;

	public float secondJumpForce = 23.8f;

	public float thirdJumpForce = 23.8f;

	/// <summary>
	/// Upward velocity for a first jump made right after a spin while LongPress_Jump is active. It
	/// also becomes the permanent first-jump force under SingleJumpUp.
	/// </summary>
	public float firstJumpPowerForce = 33.5f;

	/// <summary>
	/// Set in InnerStart when RunParameter gives a positive glide duration; SetAdultGlidingOff can
	/// clear it.
	/// </summary>
	public bool isGlidable;

	public bool isInvincibleMode;

	public bool isLadderMode;

	public bool isBarrierMode;

	public bool isReviveMode;

	public bool isMagnetMode;

	public bool isDashMode;

	public bool isGiganticMode;

	public bool isLastSpurtMode;

	public bool isShadowMode;

	/// <summary>
	/// Target placement during dash. x is subtracted from the player's x to place the camera, and y
	/// is the height above the camera's y at which the player rides.
	/// </summary>
	public Vector2 dashRelativePosition = new Vector2(-13.5f, 3f);

	private string supporterAnimationName = "@run";

	private Dictionary<string, string> animationNameCache = new Dictionary<string, string>();

	/// <summary>
	/// Each timed mode owns one timer. Its Update* method ticks the timer and calls the matching
	/// End* method once the timer is no longer active.
	/// </summary>
	private PlayerController.ActiveTimer glideTimer = new PlayerController.ActiveTimer();

	private PlayerController.ActiveTimer invincibleModeTimer = new PlayerController.ActiveTimer();

	private PlayerController.ActiveTimer ladderModeTimer = new PlayerController.ActiveTimer();

	private PlayerController.ActiveTimer magnetModeTimer = new PlayerController.ActiveTimer();

	private PlayerController.ActiveTimer dashModeTimer = new PlayerController.ActiveTimer();

	private PlayerController.ActiveTimer gigantModeTimer = new PlayerController.ActiveTimer();

	private PlayerController.ActiveTimer shadowModeTimer = new PlayerController.ActiveTimer();

	private PlayerController.ActiveTimer reviveModeTimer = new PlayerController.ActiveTimer();

	/// <summary>
	/// Overwritten in Awake with the rigidbody's configured gravity, and restored after gliding,
	/// dashing and reviving.
	/// </summary>
	private float defaultGravityScale = 7f;

	private bool isFireMode;

	private float defaultFirstJumpForce = 27.5f;

	private float defaultSecondJumpForce = 23.8f;

	private float defaultThirdJumpForce = 23.8f;

	/// <summary>
	/// The horizontal speed actually applied in FixedUpdate. It differs from innerBaseVelocityX
	/// only while dash mode scales the base speed.
	/// </summary>
	private float innerVelocityX;

	private float innerBaseVelocityX;

	/// <summary>
	/// Stored by Hop and Spring and applied as vertical velocity in the next FixedUpdate.
	/// </summary>
	private float hopForce;

	private float springForce;

	/// <summary>
	/// The three triggers are set in Update or by outside calls and consumed in FixedUpdate. A
	/// spring clears a pending hop and jump, and a hop clears a pending jump.
	/// </summary>
	private bool hopTrigger;

	private bool jumpTrigger;

	private bool springTrigger;

	/// <summary>
	/// Bonus score added on each first jump when non-zero; set from the AddScore_Jump effect.
	/// </summary>
	private int addJumpScore;

	private int addDoubleJumpScore;

	public SkillController skillController;

	/// <summary>
	/// Ordinary barrier points. Damage spends adultBarrierHP first and only then this count.
	/// </summary>
	private int barrierHP;

	private int adultBarrierHP;

	/// <summary>
	/// Revives left. ReviveOrKill spends one when the player leaves the screen.
	/// </summary>
	private int reviveHP;

	private bool isTripleJumpable;

	private float dashAdjustX;

	private float dashAdjustY;

	private bool isDead;

	/// <summary>
	/// firstJumped, secondJumped and thirdJumped record which jumps of the current time in the air
	/// are spent. Landing clears all three, and leaving dash or revive leaves only firstJumped set.
	/// </summary>
	private bool firstJumped;

	private bool secondJumped;

	private bool thirdJumped;

	private bool isGliding;

	/// <summary>
	/// Set while spinning so that the next first jump can use firstJumpPowerForce; that jump clears
	/// it.
	/// </summary>
	private bool before_spinning;

	private bool jumpUpSkillHave;

	/// <summary>
	/// innerAwaked and innerStarted gate the deferred setup steps in Update.
	/// </summary>
	private bool innerAwaked;

	private bool innerStarted;

	/// <summary>
	/// Per-enemy immunity flags. Awake seeds every enum value as false, so the indexers in
	/// SetEffectDictionarys and SetEnemyInvincibleOFF always find the key.
	/// </summary>
	private Dictionary<RunSetting.Enemy, bool> enemyInvincible = new Dictionary<RunSetting.Enemy, bool>();

	/// <summary>
	/// Lists the enemies each Resist_ effect covers; used when that effect is switched off.
	/// </summary>
	private Dictionary<EffectBase.Type, List<RunSetting.Enemy>> enemyEffectType = new Dictionary<EffectBase.Type, List<RunSetting.Enemy>>();

	/// <summary>
	/// Lists the sweets bits each *_Magnet effect enables; used by DisableSweetsMangetType.
	/// </summary>
	private Dictionary<EffectBase.Type, List<Ferromagnetism.SweetsType>> sweetEffectType = new Dictionary<EffectBase.Type, List<Ferromagnetism.SweetsType>>();

	private Vector3 defaultLocalScale = Vector2.zero;

	private Vector3 defaultBoxCollider = Vector2.zero;

	/// <summary>
	/// Deferred mode durations set through the Set*Time methods. Update starts the mode once the
	/// camera moves right and then clears the value.
	/// </summary>
	private float startDashTime;

	/// <summary>
	/// Length of the last-spurt dash, read from the Last_Spurt effect in PlayerGiveSkills.
	/// </summary>
	private float endDashTime;

	private float startGigantTime;

	private float startLadderTime;

	private float startShadowTime;

	/// <summary>
	/// Bit flags of the sweets types the magnet pulls; set with | and cleared with &amp; ~.
	/// </summary>
	private Ferromagnetism.SweetsType enabledSweets;

	/// <summary>
	/// Scale the player grows to in gigantic mode.
	/// </summary>
	private Vector3 endScale = new Vector3(2.5f, 2.5f, 1f);

	/// <summary>
	/// True while the run still has a last spurt to use. Kill sets isKilled when it spends the
	/// spurt, and EndDashMode later clears this flag.
	/// </summary>
	private bool isLastSpurt;

	private bool isKilled;

	/// <summary>
	/// Progress from 0 to 1 of growing and shrinking in gigantic mode, each advancing by 2 per
	/// second.
	/// </summary>
	private float giantStartRate;

	private float giantEndRate;

	/// <summary>
	/// Starts at 1 and is raised by the FirstDashUp effect.
	/// </summary>
	public float firstRocketTimeRate = 1f;

	/// <summary>
	/// Revive lifts the player over this many seconds, from reviveStartPosY to reviveEndPosY.
	/// </summary>
	private float reviveAnimationTime = 3f;

	private float reviveStartPosY;

	private float reviveEndPosY = 7f;

	/// <summary>
	/// Vertical distance from the ground-check point to the player's pivot, measured in InnerAwake.
	/// </summary>
	public float defaultDiffPos;

	/// <summary>
	/// Last short key sent to the animator. nextAnimationName holds the key chosen by the latest
	/// UpdateAnimation, and is empty when nothing was chosen.
	/// </summary>
	public string playingAnimationName = "@run";

	private string nextAnimationName = string.Empty;

	private Vector3 startGigantLocalScale = Vector3.zero;

	private ShadowController shadowController;

	/// <summary>
	/// Pooled clones filled in InnerAwake and handed to ShadowController as the same list instance.
	/// </summary>
	public List<GameObject> shadowMenberList = new List<GameObject>();

	private int shadowCount = 4;

	/// <summary>
	/// p0 and p1 are the corners of the ground probe. They are fields so the probe reuses them each
	/// frame.
	/// </summary>
	private Vector2 p0 = Vector2.zero;

	private Vector2 p1 = Vector2.one;

	/// <summary>
	/// One-slot buffer for OverlapAreaNonAlloc. Only the returned count is used, so a single slot
	/// is enough to tell whether anything was hit.
	/// </summary>
	private Collider2D[] hits = new Collider2D[1];

	/// <summary>
	/// Stored through SetDeadMileage and subtracted from the scene mileage when distance skill
	/// counts are recomputed.
	/// </summary>
	private float deadMileage;

	public bool disableInput { get; set; }

	public bool isGrounded { get; private set; }

	public bool isFalling { get; private set; }

	public bool isSpinning { get; private set; }

	/// <summary>
	/// Every write updates the base speed. The applied speed is left alone during dash, where
	/// UpdateDashMode derives it from the base, and EndDashMode copies the base back.
	/// </summary>
	public float velocityX
	{
		get
		{
			return this.innerVelocityX;
		}
		set
		{
			this.innerBaseVelocityX = value;
			if (!this.isDashMode)
			{
				this.innerVelocityX = value;
			}
		}
	}

	/// <summary>
	/// The setter routes through velocityX, so both setters behave the same.
	/// </summary>
	public float baseVelocityX
	{
		get
		{
			return this.innerBaseVelocityX;
		}
		set
		{
			this.velocityX = value;
		}
	}

	public PlayerEffectController effect { get; private set; }

	public Transform headCheck { get; private set; }

	public Transform groundCheck { get; private set; }

	public Transform cameraTransform { get; private set; }

	/// <summary>
	/// Ring buffers of 32 entries indexed by logFrameCount, which always points at the newest entry
	/// written by UpdatePlayerLog.
	/// </summary>
	public Vector3[] positionLog { get; private set; }

	public Vector3[] groundCheckLog { get; private set; }

	public string[] animationLog { get; private set; }

	public string[] animationLogForShadow { get; private set; }

	public int logFrameCount { get; private set; }

	/// <summary>
	/// Rebuilt on each read from the two layer names; the ground probe matches either layer.
	/// </summary>
	private int groundCheckLayer
	{
		get
		{
			return LayerMask.GetMask(new string[]
			{
				"Ground",
				"PlayerCloud"
			});
		}
	}

	private void Awake()
	{
		this.effect = base.transform.Find("PlayerEffectController").GetComponent<PlayerEffectController>();
		this.defaultGravityScale = base.rigidbody2D.gravityScale;
		base.rigidbody2D.gravityScale = 0f;
		this.positionLog = new Vector3[32];
		this.groundCheckLog = new Vector3[32];
		this.animationLog = new string[32];
		this.animationLogForShadow = new string[32];
		this.logFrameCount = 0;
		for (int i = 0; i < this.positionLog.Length; i++)
		{
			this.positionLog[i] = base.transform.position;
		}
		for (int i = 0; i < this.animationLog.Length; i++)
		{
			this.animationLog[i] = "@run";
		}
		for (int i = 0; i < this.animationLog.Length; i++)
		{
			this.animationLogForShadow[i] = "@run";
		}
		this.groundCheck = base.transform.Find("GroundCheck");
		this.headCheck = base.transform.Find("HeadCheck");
		for (int i = 0; i < this.groundCheckLog.Length; i++)
		{
			this.groundCheckLog[i] = base.transform.position;
		}
		// Adds every enemy type as not resisted, so later indexing by any enum value finds a key.
		foreach (RunSetting.Enemy key in Enum.GetValues(typeof(RunSetting.Enemy)))
		{
			this.enemyInvincible.Add(key, false);
		}
	}

	private void Start()
	{
		string name = base.gameObject.name;
		this.animationNameCache["@run"] = string.Format("{0}@run", name);
		this.animationNameCache["@fever"] = string.Format("{0}@fever", name);
		this.animationNameCache["@hurry"] = string.Format("{0}@hurry", name);
		this.animationNameCache["@dash"] = string.Format("{0}@dash", name);
		this.animationNameCache["@jump"] = string.Format("{0}@jump", name);
		this.animationNameCache["@hop"] = string.Format("{0}@hop", name);
		this.animationNameCache["@fall"] = string.Format("{0}@fall", name);
		this.animationNameCache["@doubleJump"] = string.Format("{0}@doubleJump", name);
		this.animationNameCache["@rolling"] = string.Format("{0}@rolling", name);
		this.animationNameCache["@holdOn"] = string.Format("{0}@holdOn", name);
		this.animationNameCache["@spin"] = string.Format("{0}@spin", name);
		this.animationNameCache["@dead"] = string.Format("{0}@dead", name);
		this.animationNameCache["@invincible"] = string.Format("{0}@invincible", name);
		this.animationNameCache["@otherPlayer"] = string.Format("{0}@otherPlayer", name);
	}

	/// <summary>
	/// Returns without setting innerAwaked until the scene, camera, touch handler and animator all
	/// exist and the scene reports itself initialized, so Update calls it again every frame until
	/// then.
	/// </summary>
	private void InnerAwake()
	{
		if (Util.AnyNull(new object[]
		{
			RunCommon.scene,
			RunCommon.camera,
			RunCommon.touch,
			base.animator
		}))
		{
			return;
		}
		if (!RunCommon.scene.initialized)
		{
			return;
		}
		base.animator.Rebind();
		this.skillController = new SkillController();
		this.cameraTransform = RunCommon.camera.transform;
		// Turns collisions with the four layers back on; Kill, revive and dash turn them off.
		Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("PlayerCloud"), false);
		Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("Ground"), false);
		Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("Default"), false);
		Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("Enemy"), false);
		// Resets the jump forces, undoing any skill changes to them.
		this.firstJumpForce = this.defaultFirstJumpForce;
		this.secondJumpForce = this.defaultSecondJumpForce;
		this.thirdJumpForce = this.defaultThirdJumpForce;
		this.defaultDiffPos = base.transform.position.y - this.groundCheck.position.y;
		this.defaultLocalScale = base.transform.localScale;
		// Clones this player as a template, removes this controller, adds ShadowRunController and
		// moves the clone to the Shadow tag and layer. The pool then allocates shadowCount
		// instances, all deactivated, and the template itself is destroyed afterwards.
		GameObject shadowTemplate = UnityEngine.Object.Instantiate(base.gameObject) as GameObject;
		UnityEngine.Object.DestroyImmediate(shadowTemplate.GetComponent<PlayerController>());
		shadowTemplate.AddComponent<ShadowRunController>();
		shadowTemplate.GetComponent<BoxCollider2D>().tag = "Shadow";
		shadowTemplate.GetComponent<CircleCollider2D>().tag = "Shadow";
		shadowTemplate.layer = LayerMask.NameToLayer("Shadow");
		PrefabPool pool = PoolContainer.GetPool(shadowTemplate);
		for (int i = 0; i < this.shadowCount; i++)
		{
			this.shadowMenberList.Add(pool.AllocateInstance());
		}
		for (int i = 0; i < this.shadowCount; i++)
		{
			this.shadowMenberList[i].SetActive(false);
		}
		// ShadowController starts disabled; StartShadowMode enables it.
		this.shadowController = base.gameObject.AddComponent<ShadowController>();
		this.shadowController.enabled = false;
		this.shadowController.shadowMenberList = this.shadowMenberList;
		UnityEngine.Object.Destroy(shadowTemplate);
		this.innerAwaked = true;
	}

	/// <summary>
	/// Runs one frame after InnerAwake succeeds. PlayerGiveSkills uses the skillController created
	/// in InnerAwake, so this order must hold.
	/// </summary>
	private void InnerStart()
	{
		base.rigidbody2D.gravityScale = this.defaultGravityScale;
		RunParameter instance = RunParameter.instance;
		this.isGlidable = ((double)instance.glideDuration > 0.0);
		this.isTripleJumpable = instance.tripleJump;
		this.PlayerGiveSkills();
		this.SetEffectDictionarys();
		this.innerStarted = true;
	}

	/// <summary>
	/// The early returns keep the setup steps in separate frames: the frame that completes
	/// InnerAwake and the frame that runs InnerStart do no gameplay.
	/// </summary>
	private void Update()
	{
		if (!this.innerAwaked)
		{
			this.InnerAwake();
			return;
		}
		if (!this.innerStarted)
		{
			this.InnerStart();
			return;
		}
		// While time is stopped, no input, ground check or animation is processed.
		if ((double)Time.timeScale == 0.0)
		{
			return;
		}
		// Once a used last spurt has ended (EndDashMode clears isLastSpurt), the player drops
		// through all layers, and Kill is called when it is 20 units below the camera. Kill then
		// ends the run, because isKilled passes its fire-mode check and isLastSpurt is false.
		if (!this.isLastSpurt && this.isKilled)
		{
			Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("PlayerCloud"), true);
			Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("Ground"), true);
			Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("Default"), true);
			Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("Enemy"), true);
			if ((double)(this.cameraTransform.position.y - base.transform.position.y) > 20.0)
			{
				this.Kill();
			}
			return;
		}
		// The off-screen checks apply only after the player passes x = 0. More than 20 units below
		// the camera, or more than 24 units behind it, costs a revive or ends the run.
		if ((double)base.transform.position.x > 0.0)
		{
			if ((double)(this.cameraTransform.position.y - base.transform.position.y) > 20.0)
			{
				this.ReviveOrKill();
			}
			if ((double)(this.cameraTransform.position.x - base.transform.position.x) > 24.0)
			{
				this.ReviveOrKill();
			}
		}
		// Each deferred mode start waits for the camera's rigidbody to move right, and each
		// request is used once.
		if ((double)this.startDashTime > 0.0 && this.cameraTransform.GetComponent<Rigidbody2D>().velocity.x > 0f)
		{
			this.StartDashMode(this.startDashTime);
			this.startDashTime = 0f;
		}
		if ((double)this.startLadderTime > 0.0 && this.cameraTransform.GetComponent<Rigidbody2D>().velocity.x > 0f)
		{
			this.StartLadderMode(this.startLadderTime);
			this.startLadderTime = 0f;
		}
		if ((double)this.startGigantTime > 0.0 && this.cameraTransform.GetComponent<Rigidbody2D>().velocity.x > 0f)
		{
			this.StartGiganticMode(this.startGigantTime);
			this.startGigantTime = 0f;
		}
		if ((double)this.startShadowTime > 0.0 && this.cameraTransform.GetComponent<Rigidbody2D>().velocity.x > 0f)
		{
			this.StartShadowMode(this.startShadowTime);
			this.startShadowTime = 0f;
		}
		// When dead, the effects are switched off and the death animation starts once, with a
		// single knock-back velocity of (-8, 25) set at that moment.
		if (this.isDead)
		{
			this.effect.SetRun(false);
			this.effect.SetRolling(false);
			this.effect.SetRocket(false);
			this.effect.SetSpin(false);
			if (!base.animator.GetCurrentAnimatorStateInfo(0).IsName(this.animationNameCache["@dead"]))
			{
				base.animator.Play(this.animationNameCache["@dead"]);
				this.playingAnimationName = "@dead";
				base.rigidbody2D.velocity = new Vector2(-8f, 25f);
			}
			return;
		}
		// Dash skips input and ground checks. The rocket effect starts once the animator has
		// reached the dash state.
		if (this.isDashMode)
		{
			this.effect.SetRun(false);
			this.effect.SetSpin(false);
			this.effect.SetRolling(false);
			if (!this.effect.isActiveRocket && base.animator.GetCurrentAnimatorStateInfo(0).IsName(this.animationNameCache["@dash"]))
			{
				this.effect.SetRocket(true);
			}
			return;
		}
		if (this.isReviveMode)
		{
			this.effect.SetRun(false);
			this.effect.SetSpin(false);
			this.effect.SetRolling(false);
			this.UpdateAnimation();
			return;
		}
		// Ground is probed only while the player is not moving up, so rising through a platform
		// does not count as landing. The probe is a 1 by 1 box centred on the ground-check point:
		// a point at (3, -2) tests (2.5, -2.5) to (3.5, -1.5).
		this.isGrounded = false;
		if (base.rigidbody2D.velocity.y <= 0f)
		{
			Vector3 position = this.groundCheck.position;
			this.p0.x = position.x - 0.5f;
			this.p0.y = position.y - 0.5f;
			this.p1 = this.p0 + Vector2.one;
			this.isGrounded = (Physics2D.OverlapAreaNonAlloc(this.p0, this.p1, this.hits, this.groundCheckLayer, position.z, position.z) > 0);
			// The landing sound plays only when arriving from an airborne state (a jump spent or
			// falling), not on every grounded frame.
			if (this.isGrounded && (this.firstJumped || this.secondJumped || this.thirdJumped || this.isFalling))
			{
				if (this.isGiganticMode)
				{
					AudioPlayer.PlaySE("GiganticLanding");
				}
				else
				{
					AudioPlayer.PlaySE("Grounded");
				}
			}
			if (this.isGrounded)
			{
				this.firstJumped = false;
				this.secondJumped = false;
				this.thirdJumped = false;
				this.isFalling = false;
			}
		}
		// Airborne and not rising counts as falling.
		if (!this.isGrounded)
		{
			this.isFalling = (base.rigidbody2D.velocity.y <= 0f);
		}
		// Walking off a ledge spends the first jump, so only the second (and third, if allowed)
		// remain in the air.
		if (this.isFalling && !this.firstJumped)
		{
			this.firstJumped = true;
		}
		// A pending spring or hop takes over the frame: the player is marked airborne and jump
		// input is not read.
		if (this.springTrigger || this.hopTrigger)
		{
			this.isGrounded = false;
			this.isFalling = false;
		}
		else if (this.InputJump())
		{
			// Jump input arms jumpTrigger for the next unspent jump, and FixedUpdate chooses the
			// force. When all allowed jumps are spent, the tap does nothing.
			if (!this.firstJumped)
			{
				this.jumpTrigger = true;
				this.secondJumped = false;
				this.thirdJumped = false;
				this.isGrounded = false;
				this.isFalling = false;
			}
			else if (!this.secondJumped)
			{
				this.jumpTrigger = true;
				this.isGrounded = false;
				this.isFalling = false;
			}
			else if (this.isTripleJumpable && !this.thirdJumped)
			{
				this.jumpTrigger = true;
				this.isGrounded = false;
				this.isFalling = false;
			}
		}
		// The glide allowance is refilled while the last allowed jump is unspent and the timer is
		// idle. The two blocks cover setups with and without triple jump. After the last jump is
		// used in the air there is no refill, so a glide that ends cannot restart until the jump
		// flags are cleared again, for example by landing.
		if (this.isGlidable && !this.secondJumped && !this.glideTimer.isActive && !this.isTripleJumpable)
		{
			RunParameter instance = RunParameter.instance;
			this.glideTimer.TimeExtension(instance.glideDuration, 0f);
		}
		if (this.isGlidable && !this.thirdJumped && !this.glideTimer.isActive && this.isTripleJumpable)
		{
			RunParameter instance = RunParameter.instance;
			this.glideTimer.TimeExtension(instance.glideDuration, 0f);
		}
		// The first glide frame cancels any upward speed, lowers gravity to 0.5, and counts a
		// "Glide" only when mileage and forward speed are both positive. Later frames tick the
		// glide timer. Releasing the touch or running out of time resets the timer and restores
		// gravity.
		if (this.InputGlide() && this.glideTimer.isActive)
		{
			if (!this.isGliding)
			{
				if (!this.isFalling)
				{
					Vector2 velocity = base.rigidbody2D.velocity;
					velocity.y = 0f;
					base.rigidbody2D.velocity = velocity;
				}
				base.rigidbody2D.gravityScale = 0.5f;
				this.isGliding = true;
				if (RunCommon.scene.mileage > 0f && base.rigidbody2D.velocity.x > 0f)
				{
					RunCommon.scene.CountUpObject("Glide");
				}
			}
			else
			{
				this.glideTimer.Update();
			}
		}
		else if (this.isGliding)
		{
			this.glideTimer.Initialize();
			base.rigidbody2D.gravityScale = this.defaultGravityScale;
			this.isGliding = false;
		}
		// Releasing a spin while on the ground arms a full jump, unless a hop is pending.
		bool spinInput = this.InputSpin();
		if (this.isSpinning && !spinInput && this.isGrounded && !this.hopTrigger)
		{
			this.jumpTrigger = true;
			this.secondJumped = false;
			this.thirdJumped = false;
			this.isGrounded = false;
			this.isFalling = false;
		}
		// The spin effect shows while spinning, the run effect only on the ground, and neither
		// while airborne without a spin.
		this.isSpinning = spinInput;
		if (this.isSpinning)
		{
			this.before_spinning = true;
			this.effect.SetRun(false);
			this.effect.SetSpin(true);
		}
		else if (this.isGrounded)
		{
			this.effect.SetRun(true);
			this.effect.SetSpin(false);
		}
		else
		{
			this.effect.SetRun(false);
			this.effect.SetSpin(false);
		}
		this.UpdateAnimation();
	}

	/// <summary>
	/// The log is written every fixed step, dead or alive, so log readers keep receiving entries. A
	/// dead player is frozen once below y = -32.
	/// </summary>
	private void FixedUpdate()
	{
		if (!this.innerAwaked || !this.innerStarted)
		{
			return;
		}
		this.UpdatePlayerLog();
		if (this.isDead)
		{
			if ((double)base.transform.position.y < -32.0)
			{
				base.rigidbody2D.gravityScale = 0f;
				base.rigidbody2D.velocity = Vector2.zero;
			}
			return;
		}
		// The mode updates run before the velocity is set, so a mode that ends in this step (dash
		// in particular) already affects the velocity below.
		this.skillController.AddScoreDistance();
		this.skillController.CountUpDistanceSkill();
		this.UpdateFireMode();
		this.UpdateInvincibleMode();
		this.UpdateLadderMode();
		this.UpdateBarrierMode();
		this.UpdateMagnetMode();
		this.UpdateDashMode();
		this.UpdateGiganticMode();
		this.UpdateShadowMode();
		this.UpdateReviveMode();
		// UpdateDashMode sets the velocity itself during dash.
		if (this.isDashMode)
		{
			return;
		}
		Vector2 velocity = base.rigidbody2D.velocity;
		velocity.x = this.innerVelocityX;
		// Catch-up boost when the camera reports the player lagging: a speed of 10 becomes 14, or
		// 10.5 for a small lag.
		if (RunCommon.camera.IsPlayerDelayed())
		{
			velocity.x *= 1.4f;
		}
		else if (RunCommon.camera.IsPlayerDelayedLittle())
		{
			velocity.x *= 1.05f;
		}
		// Spring is checked first and clears any pending hop and jump, so one step applies only
		// one vertical impulse. It leaves firstJumped set, so the second jump stays available. The
		// voice variant comes from the frame count modulo 3.
		if (this.springTrigger)
		{
			this.springTrigger = false;
			velocity.y = this.springForce;
			this.firstJumped = true;
			this.secondJumped = false;
			this.thirdJumped = false;
			this.jumpTrigger = false;
			this.hopTrigger = false;
			switch (Time.frameCount % 3)
			{
			case 0:
				AudioUtil.PlaySingleVoice("say_spring_a");
				break;
			case 1:
				AudioUtil.PlaySingleVoice("say_spring_b");
				break;
			case 2:
				AudioUtil.PlaySingleVoice("say_spring_c");
				break;
			}
			AudioPlayer.PlaySE("Spring");
		}
		// A hop replaces any pending jump and also leaves the second jump available.
		if (this.hopTrigger)
		{
			this.hopTrigger = false;
			velocity.y = this.hopForce;
			this.firstJumped = true;
			this.secondJumped = false;
			this.thirdJumped = false;
			this.jumpTrigger = false;
			if (Time.frameCount % 2 == 1)
			{
				AudioUtil.PlaySingleVoice("say_stamp_a");
			}
			else
			{
				AudioUtil.PlaySingleVoice("say_stamp_b");
			}
			AudioPlayer.PlaySE("Stamp");
		}
		// Applies the next unspent jump. The first jump uses firstJumpPowerForce when it follows a
		// spin with LongPress_Jump active, and firstJumpForce otherwise. The second and third
		// jumps use their own forces and count their skills. The trigger is cleared even when
		// every jump is spent.
		if (this.jumpTrigger)
		{
			this.jumpTrigger = false;
			if (!this.firstJumped)
			{
				if (this.before_spinning && this.jumpUpSkillHave)
				{
					velocity.y = this.firstJumpPowerForce;
					this.before_spinning = false;
				}
				else
				{
					velocity.y = this.firstJumpForce;
				}
				this.before_spinning = false;
				this.firstJumped = true;
				this.secondJumped = false;
				this.thirdJumped = false;
				AudioPlayer.PlaySE("Jump");
				switch (Time.frameCount % 3)
				{
				case 0:
					AudioUtil.PlayVoice("say_jump_a");
					break;
				case 1:
					AudioUtil.PlayVoice("say_jump_b");
					break;
				case 2:
					AudioUtil.PlayVoice("say_jump_c");
					break;
				}
				AudioPlayer.PlaySE("Jump");
				this.effect.GenerateFirstJump();
				// Bonus from the AddScore_Jump effect, added only when set.
				if (this.addJumpScore != 0)
				{
					RunCommon.scene.AddScore((long)this.addJumpScore, "Jump");
				}
				RunCommon.scene.CountUpObject("Jump");
			}
			else if (!this.secondJumped)
			{
				velocity.y = this.secondJumpForce;
				this.secondJumped = true;
				AudioUtil.PlayVoice("say_double_jump");
				AudioPlayer.PlaySE("DoubleJump");
				this.effect.GeneratePreRolling();
				this.effect.GenerateSecondJump();
				if (this.addDoubleJumpScore != 0)
				{
					RunCommon.scene.AddScore((long)this.addDoubleJumpScore, "DoubleJump");
				}
				this.skillController.CountUpDoubleJumpSkill();
				RunCommon.scene.CountUpObject("DoubleJump");
			}
			else if (this.isTripleJumpable && !this.thirdJumped)
			{
				velocity.y = this.thirdJumpForce;
				this.thirdJumped = true;
				AudioUtil.PlayVoice("say_double_jump");
				AudioPlayer.PlaySE("DoubleJump");
				this.effect.GeneratePreRolling();
				this.effect.GenerateSecondJump();
				this.skillController.CountUpTripleJumpSkill();
				RunCommon.scene.CountUpObject("TripleJump");
			}
		}
		// Writes back the full velocity. The y from physics is kept unless a trigger replaced it.
		base.rigidbody2D.velocity = velocity;
	}

	public void SetDeadMileage(float deadMileage)
	{
		this.deadMileage = deadMileage;
	}

	public float GetDeadMileage()
	{
		return this.deadMileage;
	}

	/// <summary>
	/// Gigantic, dead and invincible players take no damage. A hit spends the adult barrier first,
	/// then the ordinary barrier, and with neither left calls Kill. Example: with barrierHP 1 and
	/// no adult barrier, the first hit drops it to 0 and grants 5 s invincibility,
	/// UpdateBarrierMode then hides the barrier, and the next hit after that calls Kill.
	/// </summary>
	public void Damage()
	{
		if (this.isGiganticMode)
		{
			return;
		}
		if (this.isDead || this.isInvincibleMode)
		{
			return;
		}
		AudioPlayer.PlaySE("Damage");
		if (this.adultBarrierHP > 0)
		{
			this.adultBarrierHP--;
			// Spending the adult barrier's last point triggers the scene's adult finish.
			if (this.adultBarrierHP == 0)
			{
				this.FinishAdultBarrier();
			}
		}
		else
		{
			if (this.barrierHP <= 0)
			{
				this.Kill();
				// Kill may not end the run (fire mode, or a last spurt left), so the death voice
				// plays only if the player is now actually dead.
				if (this.isDead)
				{
					AudioUtil.PlayVoice("say_dead");
				}
				return;
			}
			this.barrierHP--;
		}
		RunCommon.scene.CountUpObject("Damage");
		// Every absorbed hit grants 5 s invincibility, extending any that is running, and hides
		// the barrier icon.
		this.StartInvincibleMode(5f);
		AudioUtil.PlayVoice("say_damage");
		GameObject barrierIcon = RefCache.Get<GameObject>("BarrierIconObject");
		if (barrierIcon.activeSelf)
		{
			barrierIcon.SetActive(false);
		}
	}

	/// <summary>
	/// Once the last spurt is used, leaving the screen is fatal. Otherwise a revive already in
	/// progress ignores further calls, and a remaining revive point is spent before Kill: with
	/// reviveHP 1 the first exit revives and the next one kills.
	/// </summary>
	private void ReviveOrKill()
	{
		if (this.isKilled)
		{
			this.Kill();
		}
		else
		{
			if (this.isReviveMode)
			{
				return;
			}
			if (this.reviveHP != 0)
			{
				this.reviveHP--;
				this.StartReviveMode();
			}
			else
			{
				this.Kill();
			}
		}
	}

	/// <summary>
	/// Calls after death do nothing, and fire mode blocks death until the last spurt is used. If a
	/// last spurt remains, the player is marked killed and sent into a dash of endDashTime instead
	/// of dying.
	/// </summary>
	public void Kill()
	{
		if (this.isDead)
		{
			return;
		}
		if (this.isFireMode && !this.isKilled)
		{
			return;
		}
		if (this.isLastSpurt)
		{
			this.isKilled = true;
			this.isLastSpurtMode = true;
			AudioUtil.PlaySingleVoice("say_last_spurt");
			this.LastSpurtDashMode(this.endDashTime);
			this.EndShadowMode();
		}
		else
		{
			this.isDead = true;
			this.EndMagnetMode();
			this.EndShadowMode();
			// Ground, cloud and default collisions are turned off so the body falls out of the
			// level.
			Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("Ground"), true);
			Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("PlayerCloud"), true);
			Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("Default"), true);
			// A body more than 15 units below the camera is sent straight to y = -128, past the
			// -32 limit where FixedUpdate freezes it. The voice line depends on which edge was
			// left.
			if (base.transform.position.y - this.cameraTransform.position.y < -15f)
			{
				Vector3 position = base.transform.position;
				position.y = -128f;
				base.transform.position = position;
				AudioUtil.PlayVoice("say_dead_bottom");
			}
			else if (base.transform.position.x - this.cameraTransform.position.x < -23f)
			{
				AudioUtil.PlayVoice("say_dead_left");
			}
		}
	}

	/// <summary>
	/// Arms the same trigger as a tap, so FixedUpdate applies the next unspent jump.
	/// </summary>
	public void ForceJump()
	{
		this.jumpTrigger = true;
	}

	/// <summary>
	/// Ignored during dash or death, and while a hop is already pending, so the first force
	/// requested in a step is the one kept.
	/// </summary>
	public void Hop(float hoppingForce)
	{
		if (this.isDashMode || this.isDead || this.hopTrigger)
		{
			return;
		}
		this.hopForce = hoppingForce;
		this.hopTrigger = true;
	}

	public void Spring(float springForce)
	{
		if (this.isDashMode || this.isDead || this.springTrigger)
		{
			return;
		}
		this.springForce = springForce;
		this.springTrigger = true;
	}

	public bool IsDead()
	{
		return this.isDead;
	}

	public bool IsKilled()
	{
		return this.isKilled;
	}

	public void StartFireMode()
	{
		this.isFireMode = true;
		if (!this.isDashMode)
		{
			Vector3 position = base.transform.position;
			position.y = ((!this.isGiganticMode) ? 4f : 8f);
			base.transform.position = position;
			this.supporterAnimationName = "@run";
			for (int i = this.positionLog.Length; i > 0; i--)
			{
				this.UpdatePlayerLog();
			}
			int j = this.groundCheckLog.Length;
			while (j > 0)
			{
				this.UpdatePlayerLog();
				j--;
			}
			this.effect.SetFire(true);
		}
	}

	/// <summary>
	/// Hides the fire effect during dash and shows it otherwise. Unless the player is killed, a
	/// drop below y = -8 puts the player back at y = 20 with no vertical speed, so fire mode cannot
	/// end in a fall.
	/// </summary>
	private void UpdateFireMode()
	{
		if (!this.isFireMode)
		{
			return;
		}
		if (this.isDashMode)
		{
			if (this.effect.isActiveFire)
			{
				this.effect.SetFire(false);
			}
			return;
		}
		if (!this.effect.isActiveFire)
		{
			this.effect.SetFire(true);
		}
		if (this.isKilled)
		{
			return;
		}
		if ((double)base.transform.position.y < -8.0)
		{
			Vector3 position = base.transform.position;
			position.y = 20f;
			base.transform.position = position;
			Vector2 velocity = base.rigidbody2D.velocity;
			velocity.y = 0f;
			base.rigidbody2D.velocity = velocity;
		}
	}

	public void EndFireMode()
	{
		if (!this.isDashMode && !this.isKilled)
		{
			Vector3 position = base.transform.position;
			position.y = 4f;
			base.transform.position = position;
			this.supporterAnimationName = "@jump";
			for (int i = this.positionLog.Length; i > 0; i--)
			{
				this.UpdatePlayerLog();
			}
			int j = this.groundCheckLog.Length;
			while (j > 0)
			{
				this.UpdatePlayerLog();
				j--;
			}
		}
		if (this.effect.isActiveFire)
		{
			this.effect.SetFire(false);
		}
		this.StartInvincibleMode(5f);
		this.StartLadderMode(5f);
		this.isFireMode = false;
	}

	/// <summary>
	/// Adds to the remaining time: with 3 s left, another 5 s gives 8 s.
	/// </summary>
	public void StartInvincibleMode(float time)
	{
		this.isInvincibleMode = true;
		this.invincibleModeTimer.TimeExtension(time, 0f);
	}

	/// <summary>
	/// Animator layer 1 is turned fully on during invincibility, except during dash, where it is
	/// turned off. The weight is written only when it differs.
	/// </summary>
	private void UpdateInvincibleMode()
	{
		if (!this.isInvincibleMode)
		{
			return;
		}
		if (!this.invincibleModeTimer.isActive)
		{
			this.EndInvincibleMode();
			return;
		}
		if (!this.isDashMode)
		{
			if (base.animator.GetLayerWeight(1) != 1f)
			{
				base.animator.SetLayerWeight(1, 1f);
			}
		}
		else if (base.animator.GetLayerWeight(1) != 0f)
		{
			base.animator.SetLayerWeight(1, 0f);
		}
		this.invincibleModeTimer.Update();
	}

	public void EndInvincibleMode()
	{
		if (!this.isInvincibleMode)
		{
			return;
		}
		base.animator.SetLayerWeight(1, 0f);
		this.invincibleModeTimer.Initialize();
		this.isInvincibleMode = false;
	}

	/// <summary>
	/// Turns ladder mode on at once and extends its timer.
	/// </summary>
	public void StartLadderMode(float time)
	{
		this.isLadderMode = true;
		this.ladderModeTimer.TimeExtension(time, 0f);
	}

	/// <summary>
	/// Does not set isLadderMode. On an idle timer the wait delays the start, and UpdateLadderMode
	/// switches the mode on when isWait ends: (4, 1) gives duration 5, with ladder on from 1 s to 5
	/// s.
	/// </summary>
	public void StartLadderMode(float time, float waitTime)
	{
		this.ladderModeTimer.TimeExtension(time, waitTime);
	}

	/// <summary>
	/// Leaves early only when the mode is off and the timer idle, so a pending wait still ticks.
	/// </summary>
	private void UpdateLadderMode()
	{
		if (!this.isLadderMode && (double)this.ladderModeTimer.duration == 0.0)
		{
			return;
		}
		if (!this.isLadderMode && !this.ladderModeTimer.isWait)
		{
			this.isLadderMode = true;
		}
		if (!this.ladderModeTimer.isActive)
		{
			this.EndLadderMode();
			return;
		}
		this.ladderModeTimer.Update();
		// While ladder is active, a fall below y = -8 puts the player back at y = 20, except in
		// last-spurt mode.
		if (!this.isLastSpurtMode && (double)base.transform.position.y < -8.0)
		{
			Vector3 position = base.transform.position;
			position.y = 20f;
			base.transform.position = position;
			Vector2 velocity = base.rigidbody2D.velocity;
			velocity.y = 0f;
			base.rigidbody2D.velocity = velocity;
		}
	}

	public void EndLadderMode()
	{
		if (!this.isLadderMode)
		{
			return;
		}
		this.ladderModeTimer.Initialize();
		this.isLadderMode = false;
	}

	/// <summary>
	/// The magnet effect shows at once. The loop sound starts only outside dash, where the rocket
	/// loop plays.
	/// </summary>
	public void StartMagnetMode(float time)
	{
		this.isMagnetMode = true;
		this.magnetModeTimer.TimeExtension(time, 0f);
		this.effect.SetMagnet(true);
		if (!this.isDashMode)
		{
			AudioPlayer.PlayLoopSE("Magnet_Loop");
		}
	}

	private void UpdateMagnetMode()
	{
		if (!this.isMagnetMode)
		{
			return;
		}
		if (!this.magnetModeTimer.isActive)
		{
			this.EndMagnetMode();
			return;
		}
		// Restarts the magnet loop when no loop sound is playing, for example after a dash ended
		// and stopped its own loop.
		if (!this.isDashMode && !AudioPlayer.isPlayingLoopSE)
		{
			AudioPlayer.PlayLoopSE("Magnet_Loop");
		}
		this.magnetModeTimer.Update();
	}

	public void EndMagnetMode()
	{
		if (!this.isMagnetMode)
		{
			return;
		}
		this.magnetModeTimer.Initialize();
		this.effect.SetMagnet(false);
		this.isMagnetMode = false;
		AudioPlayer.StopLoopSE();
	}

	/// <summary>
	/// Keeps the larger count: with 2 points, StartBarrierMode(1) leaves 2.
	/// </summary>
	public void StartBarrierMode(int barrierHP)
	{
		this.effect.SetBarrier(true);
		this.barrierHP = Mathf.Max(this.barrierHP, barrierHP);
		this.isBarrierMode = true;
	}

	/// <summary>
	/// The adult barrier count is replaced, not compared.
	/// </summary>
	public void StartAdultBarrierMode(int barrierHP)
	{
		this.effect.SetBarrier(true);
		this.adultBarrierHP = barrierHP;
		this.isBarrierMode = true;
	}

	/// <summary>
	/// Ends the barrier on the first fixed step in which both counts are spent.
	/// </summary>
	private void UpdateBarrierMode()
	{
		if (this.barrierHP <= 0 && this.adultBarrierHP <= 0)
		{
			this.EndBarrierMode();
		}
	}

	public void EndBarrierMode()
	{
		if (!this.isBarrierMode)
		{
			return;
		}
		this.isBarrierMode = false;
		this.effect.SetBarrier(false);
	}

	/// <summary>
	/// Keeps the larger revive count.
	/// </summary>
	public void SetReviveHP(int reviveHP)
	{
		this.reviveHP = Mathf.Max(this.reviveHP, reviveHP);
	}

	/// <summary>
	/// Turns off all four collision layers and gravity so the player can be lifted through the
	/// level. Invincibility lasts the same reviveAnimationTime that the timer runs.
	/// </summary>
	public void StartReviveMode()
	{
		if (this.isReviveMode)
		{
			return;
		}
		this.isReviveMode = true;
		Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("Ground"), true);
		Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("PlayerCloud"), true);
		Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("Default"), true);
		Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("Enemy"), true);
		base.rigidbody2D.gravityScale = 0f;
		base.animator.CrossFade(this.animationNameCache["@holdOn"], 1f);
		this.playingAnimationName = "@holdOn";
		Vector3 position = base.transform.position;
		this.reviveStartPosY = position.y;
		this.StartInvincibleMode(this.reviveAnimationTime);
		this.reviveModeTimer.TimeExtension(this.reviveAnimationTime, 0f);
	}

	/// <summary>
	/// Moves the player from the height where the revive began toward reviveEndPosY, with t =
	/// elapsed / reviveAnimationTime capped at 1: 1.5 s of 3 s gives t = 0.5. Vertical speed is
	/// held at 0 so gravity does not fight the motion.
	/// </summary>
	private void UpdateReviveMode()
	{
		if (!this.isReviveMode)
		{
			return;
		}
		if (!this.reviveModeTimer.isActive)
		{
			this.EndReviveMode();
			return;
		}
		float elapsed = this.reviveModeTimer.elapsed;
		Vector3 position = base.transform.position;
		float t = Mathf.Min(elapsed / this.reviveAnimationTime, 1f);
		position.y = Easing.Apply(this.reviveStartPosY, this.reviveEndPosY, t, Easing.Type.Linear);
		base.transform.position = position;
		Vector2 velocity = base.rigidbody2D.velocity;
		velocity.y = 0f;
		base.rigidbody2D.velocity = velocity;
		this.reviveModeTimer.Update();
	}

	/// <summary>
	/// Restores collisions and gravity and leaves only the second jump available. The revive
	/// invincibility is replaced by a fresh 2 s plus 2 s of ladder, and the final snap to
	/// reviveEndPosY places the player exactly at the target.
	/// </summary>
	public void EndReviveMode()
	{
		if (!this.isReviveMode)
		{
			return;
		}
		this.isReviveMode = false;
		Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("Ground"), false);
		Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("PlayerCloud"), false);
		Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("Default"), false);
		Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("Enemy"), false);
		base.rigidbody2D.gravityScale = this.defaultGravityScale;
		this.firstJumped = true;
		this.secondJumped = false;
		this.thirdJumped = false;
		this.jumpTrigger = false;
		base.animator.CrossFade(this.animationNameCache["@fall"], 1f);
		this.playingAnimationName = "@fall";
		this.reviveModeTimer.Initialize();
		this.EndInvincibleMode();
		this.StartInvincibleMode(2f);
		this.StartLadderMode(2f);
		Vector3 position = base.transform.position;
		position.y = this.reviveEndPosY;
		base.transform.position = position;
	}

	/// <summary>
	/// Acts like StartDashMode but only from a non-dash state. It does not clear enemies, and it
	/// reports to the last-spurt icon and counter. dashAdjustX and dashAdjustY record the player's
	/// offset from the camera, so UpdateDashMode can move from there.
	/// </summary>
	public void LastSpurtDashMode(float time)
	{
		if (this.isDashMode)
		{
			return;
		}
		RunCommon.scene.AdultLastSpurtIconFinish(time);
		Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("Ground"), true);
		Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("PlayerCloud"), true);
		base.rigidbody2D.gravityScale = 0f;
		this.dashAdjustX = base.transform.position.x - this.cameraTransform.position.x;
		this.dashAdjustY = base.transform.position.y;
		this.isDashMode = true;
		AudioPlayer.PlaySE("Rocket");
		base.animator.CrossFade(this.animationNameCache["@dash"], 1f);
		this.playingAnimationName = "@dash";
		AudioPlayer.PlayLoopSE("Rocket_Loop");
		this.StartLadderMode(time);
		this.StartMagnetMode(time);
		this.StartInvincibleMode(time);
		this.dashModeTimer.TimeExtension(time, 0f);
		RunCommon.scene.CountUpObject("LastSpurt");
	}

	/// <summary>
	/// Ignored once the last spurt is used. The setup runs only on entry; a call during a dash just
	/// extends dash, ladder, magnet and invincibility by the same time.
	/// </summary>
	public void StartDashMode(float time)
	{
		if (this.isKilled)
		{
			return;
		}
		if (!this.isDashMode)
		{
			Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("Ground"), true);
			Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("PlayerCloud"), true);
			base.rigidbody2D.gravityScale = 0f;
			this.dashAdjustX = base.transform.position.x - this.cameraTransform.position.x;
			this.dashAdjustY = base.transform.position.y;
			this.isDashMode = true;
			RunCommon.scene.ClearEnemiesWithoutUFO();
			AudioPlayer.PlaySE("Rocket");
			base.animator.CrossFade(this.animationNameCache["@dash"], 1f);
			this.playingAnimationName = "@dash";
			AudioPlayer.PlayLoopSE("Rocket_Loop");
		}
		this.StartLadderMode(time);
		this.StartMagnetMode(time);
		this.StartInvincibleMode(time);
		this.dashModeTimer.TimeExtension(time, 0f);
	}

	public void SetStartDashTime(float time)
	{
		this.startDashTime = time;
	}

	public float GetStartDashTime()
	{
		return this.startDashTime;
	}

	public void SetStartLadderTime(float time)
	{
		this.startLadderTime = time;
	}

	public void SetStartGigantTime(float time)
	{
		this.startGigantTime = time;
	}

	public float GetStartGigantTime()
	{
		return this.startGigantTime;
	}

	public void SetStartShadowTime(float time)
	{
		this.startShadowTime = time;
	}

	public float GetStartShadowTime()
	{
		return this.startShadowTime;
	}

	/// <summary>
	/// Runs in three phases. During the first second, the offset moves by Vector3.Slerp with rate =
	/// elapsed from the recorded start toward dashRelativePosition, and the camera x is placed from
	/// the player. In the middle, the camera is pinned at player x minus dashRelativePosition.x
	/// (13.5 ahead with the default). During the last second, the camera is left free and rate
	/// falls as duration minus elapsed.
	/// </summary>
	private void UpdateDashMode()
	{
		if (!this.isDashMode)
		{
			return;
		}
		if (!this.dashModeTimer.isActive)
		{
			this.EndDashMode();
			return;
		}
		float rate = 0f;
		float elapsed = this.dashModeTimer.elapsed;
		float duration = this.dashModeTimer.duration;
		if (elapsed < 1f)
		{
			rate = elapsed;
			Vector3 cameraPosition = this.cameraTransform.position;
			Vector3 from = new Vector3(this.dashAdjustX, this.dashAdjustY, 0f);
			Vector3 to = new Vector3(this.dashRelativePosition.x, cameraPosition.y + this.dashRelativePosition.y, 0f);
			Vector3 offset = Vector3.Slerp(from, to, rate);
			Vector3 playerPosition = base.transform.position;
			cameraPosition.x = playerPosition.x - offset.x;
			this.cameraTransform.position = cameraPosition;
			playerPosition.y = offset.y;
			// Adds a bob with amplitude 3 and period 2 s. At elapsed 0 the cosine of 0.5π is 0, so
			// the bob starts level.
			playerPosition.y += 3f * Mathf.Cos((elapsed + 0.5f) * 3.14159274f);
			base.transform.position = playerPosition;
		}
		else if (elapsed < duration - 1f)
		{
			rate = 1f;
			Vector3 playerPosition = base.transform.position;
			Vector3 cameraPosition = this.cameraTransform.position;
			playerPosition.y = cameraPosition.y + this.dashRelativePosition.y;
			playerPosition.y += 3f * Mathf.Cos((elapsed + 0.5f) * 3.14159274f);
			base.transform.position = playerPosition;
			cameraPosition.x = playerPosition.x - this.dashRelativePosition.x;
			this.cameraTransform.position = cameraPosition;
		}
		else
		{
			Vector3 playerPosition = base.transform.position;
			playerPosition.y = this.cameraTransform.position.y + this.dashRelativePosition.y;
			playerPosition.y += 3f * Mathf.Cos((elapsed + 0.5f) * 3.14159274f);
			base.transform.position = playerPosition;
			rate = duration - elapsed;
		}
		// Speed scales with rate: a base of 10 gives 10 at the start, 25 at rate 0.5 and 40 in the
		// middle, then falls back toward 10 in the last second.
		this.innerVelocityX = this.innerBaseVelocityX * (1f + 3f * rate);
		Vector2 velocity = base.rigidbody2D.velocity;
		velocity.x = this.innerVelocityX;
		velocity.y = 0f;
		base.rigidbody2D.velocity = velocity;
		this.dashModeTimer.Update();
	}

	/// <summary>
	/// Restores collisions, gravity and the base speed, leaves only the second jump available, and
	/// swaps the dash invincibility for 2 s. At the end of a used last spurt, the fall animation is
	/// skipped and isLastSpurt is cleared, which sends Update into its killed branch.
	/// </summary>
	public void EndDashMode()
	{
		if (!this.isDashMode)
		{
			return;
		}
		Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("Ground"), false);
		Physics2D.IgnoreLayerCollision(base.gameObject.layer, LayerMask.NameToLayer("PlayerCloud"), false);
		base.rigidbody2D.gravityScale = this.defaultGravityScale;
		this.isDashMode = false;
		this.innerVelocityX = this.innerBaseVelocityX;
		this.firstJumped = true;
		this.secondJumped = false;
		this.thirdJumped = false;
		this.jumpTrigger = false;
		this.dashModeTimer.Initialize();
		this.EndInvincibleMode();
		this.StartInvincibleMode(2f);
		if (!this.isLastSpurt || !this.isKilled)
		{
			base.animator.CrossFade(this.animationNameCache["@fall"], 1f);
			this.playingAnimationName = "@fall";
		}
		this.effect.SetRocket(false);
		AudioPlayer.StopLoopSE();
		GameObject dashIcon = RefCache.Get<GameObject>("StartDashIconObject");
		dashIcon.SetActive(false);
		if (this.isLastSpurt && this.isKilled)
		{
			this.isLastSpurt = false;
		}
	}

	/// <summary>
	/// On entry, saves and enlarges the box collider. Every call restarts growth from the current
	/// scale and extends the timers, so a renewal mid-mode starts from endScale.
	/// </summary>
	public void StartGiganticMode(float time)
	{
		if (!this.isGiganticMode)
		{
			this.isGiganticMode = true;
			this.startGigantLocalScale = this.defaultLocalScale;
			AudioPlayer.PlaySE("Gigantic");
			BoxCollider2D boxCollider = base.GetComponent<BoxCollider2D>();
			this.defaultBoxCollider = boxCollider.size;
			boxCollider.size = new Vector2(2.5f, 4f);
		}
		this.giantStartRate = 0f;
		this.giantEndRate = 0f;
		this.startGigantLocalScale = base.transform.localScale;
		this.StartLadderMode(time);
		this.gigantModeTimer.TimeExtension(time, 0f);
	}

	/// <summary>
	/// Grows during the first 0.5 s and shrinks during the last 0.5 s, each rate climbing by 2 per
	/// second so it reaches 1 after 0.5 s; Vector3.Slerp clamps the rate at 1. In between, any
	/// scale short of endScale keeps growing.
	/// </summary>
	private void UpdateGiganticMode()
	{
		if (!this.isGiganticMode)
		{
			return;
		}
		if (!this.gigantModeTimer.isActive)
		{
			this.EndGiganticMode();
			return;
		}
		float elapsed = this.gigantModeTimer.elapsed;
		float duration = this.gigantModeTimer.duration;
		if (elapsed < 0.5f)
		{
			this.giantStartRate += Time.deltaTime * 2f;
			base.transform.localScale = Vector3.Slerp(this.startGigantLocalScale, this.endScale, this.giantStartRate);
		}
		else if (duration - elapsed < 0.5f)
		{
			this.giantEndRate += Time.deltaTime * 2f;
			base.transform.localScale = Vector3.Slerp(this.endScale, this.defaultLocalScale, this.giantEndRate);
		}
		else if (base.transform.localScale != this.endScale)
		{
			this.giantStartRate += Time.deltaTime * 2f;
			base.transform.localScale = Vector3.Slerp(this.startGigantLocalScale, this.endScale, this.giantStartRate);
		}
		this.gigantModeTimer.Update();
	}

	/// <summary>
	/// Snaps back to the default scale and collider and grants 2 s of invincibility.
	/// </summary>
	public void EndGiganticMode()
	{
		if (!this.isGiganticMode)
		{
			return;
		}
		this.gigantModeTimer.Initialize();
		base.transform.localScale = this.defaultLocalScale;
		this.StartInvincibleMode(2f);
		this.isGiganticMode = false;
		base.GetComponent<BoxCollider2D>().size = this.defaultBoxCollider;
		this.gigantModeTimer.Initialize();
	}

	/// <summary>
	/// Blocked after the last spurt is used. The shadow controller is enabled and started only on
	/// entry; later calls just extend the timer.
	/// </summary>
	public void StartShadowMode(float time)
	{
		if (this.isKilled)
		{
			return;
		}
		if (!this.isShadowMode)
		{
			this.shadowController.enabled = true;
			AudioPlayer.PlaySE("ShadowAppear");
			this.shadowController.StartShadow();
		}
		this.isShadowMode = true;
		this.shadowModeTimer.TimeExtension(time, 0f);
	}

	private void UpdateShadowMode()
	{
		if (!this.isShadowMode)
		{
			return;
		}
		if (!this.shadowModeTimer.isActive)
		{
			this.EndShadowMode();
			return;
		}
		this.shadowModeTimer.Update();
	}

	/// <summary>
	/// Plays the appear sound again and tells the controller to finish. The controller's enabled
	/// flag stays set.
	/// </summary>
	private void EndShadowMode()
	{
		if (!this.isShadowMode)
		{
			return;
		}
		AudioPlayer.PlaySE("ShadowAppear");
		this.shadowController.FinishShadow();
		this.isShadowMode = false;
	}

	/// <summary>
	/// A new touch counts unless input is disabled, a jump is already pending, or it is a UI touch
	/// whose latest hit tag is the pause button.
	/// </summary>
	private bool InputJump()
	{
		return !this.disableInput && !this.jumpTrigger && (!RunCommon.touch.isTouchUI || !(RunCommon.touch.recentryHitTag == "PauseButton")) && RunCommon.touch.isBegin;
	}

	/// <summary>
	/// A touch held longer than tapInterval (0.5 s by default) spins. A spin can start only on the
	/// ground; once it has started, it continues in the air until the touch is released.
	/// </summary>
	private bool InputSpin()
	{
		return !this.disableInput && (this.isSpinning || this.isGrounded) && RunCommon.touch.stayTime > this.tapInterval;
	}

	/// <summary>
	/// Possible only while airborne after every allowed jump is used. Starting needs a new touch
	/// (isBegin); once gliding, any touch state other than isNon keeps the glide going.
	/// </summary>
	private bool InputGlide()
	{
		return !this.disableInput && this.isGlidable && !this.isGrounded && this.secondJumped && (!this.isTripleJumpable || this.thirdJumped) && ((!this.isGliding) ? RunCommon.touch.isBegin : (!RunCommon.touch.isNon));
	}

	/// <summary>
	/// Later checks override earlier ones, giving the priority dead &gt; revive &gt; dash &gt; jump
	/// &gt; spin &gt; spring &gt; hop &gt; fall or glide &gt; run. When nothing is chosen (rising
	/// without a trigger, say), the current animation continues. supporterAnimationName is tracked
	/// separately for the log and is finally overridden by the rolling, jump or hop state actually
	/// playing.
	/// </summary>
	private void UpdateAnimation()
	{
		this.nextAnimationName = string.Empty;
		if (this.isGrounded)
		{
			this.nextAnimationName = "@run";
			this.supporterAnimationName = "@run";
			if (RunCommon.camera.IsPlayerDelayed())
			{
				this.nextAnimationName = "@hurry";
			}
			else if (this.isFireMode)
			{
				this.nextAnimationName = "@fever";
			}
		}
		else if (this.isFalling)
		{
			this.nextAnimationName = "@fall";
			this.supporterAnimationName = "@fall";
			if (this.isGliding)
			{
				this.nextAnimationName = "@holdOn";
				this.supporterAnimationName = "@rolling";
			}
		}
		if (this.hopTrigger)
		{
			this.nextAnimationName = "@hop";
			this.supporterAnimationName = "@jump";
		}
		if (this.springTrigger)
		{
			this.nextAnimationName = "@jump";
			this.supporterAnimationName = "@jump";
		}
		if (this.isSpinning)
		{
			this.nextAnimationName = "@spin";
		}
		if (this.jumpTrigger)
		{
			if (!this.firstJumped)
			{
				this.nextAnimationName = "@jump";
				this.supporterAnimationName = "@jump";
			}
			else if (!this.secondJumped)
			{
				this.nextAnimationName = "@doubleJump";
				this.supporterAnimationName = "@doubleJump";
			}
			else if (this.isTripleJumpable && !this.thirdJumped)
			{
				this.nextAnimationName = "@doubleJump";
				this.supporterAnimationName = "@doubleJump";
			}
		}
		if (this.isDashMode)
		{
			this.nextAnimationName = "@dash";
		}
		if (this.isReviveMode)
		{
			this.nextAnimationName = "@holdOn";
			this.supporterAnimationName = "@rolling";
		}
		if (this.isDead)
		{
			this.nextAnimationName = "@dead";
			this.supporterAnimationName = "@rolling";
		}
		if (this.nextAnimationName != string.Empty)
		{
			// Plays only when the animator is not already in that state, so the clip does not
			// restart each frame and the hold-on voice plays once per entry.
			if (!base.animator.GetCurrentAnimatorStateInfo(0).IsName(this.animationNameCache[this.nextAnimationName]))
			{
				base.animator.Play(this.animationNameCache[this.nextAnimationName]);
				this.playingAnimationName = this.nextAnimationName;
				if (this.nextAnimationName == "@holdOn")
				{
					if (this.isReviveMode)
					{
						AudioUtil.PlaySingleVoice("say_revive");
					}
					else
					{
						AudioUtil.PlaySingleVoice("say_hold_on");
					}
				}
			}
			if (this.nextAnimationName == "@holdOn")
			{
				this.effect.SetHoldOn(true);
			}
			else
			{
				this.effect.SetHoldOn(false);
			}
		}
		if (base.animator.GetCurrentAnimatorStateInfo(0).IsName(this.animationNameCache["@rolling"]))
		{
			if (!this.effect.isActiveRolling)
			{
				this.effect.SetRolling(true);
			}
			this.supporterAnimationName = "@rolling";
		}
		else if (this.effect.isActiveRolling)
		{
			this.effect.SetRolling(false);
		}
		if (base.animator.GetCurrentAnimatorStateInfo(0).IsName(this.animationNameCache["@jump"]))
		{
			this.supporterAnimationName = "@jump";
		}
		if (base.animator.GetCurrentAnimatorStateInfo(0).IsName(this.animationNameCache["@hop"]))
		{
			this.supporterAnimationName = "@jump";
		}
	}

	/// <summary>
	/// Advances the index before writing and wraps at 32: slot 31 is followed by slot 0, and the
	/// first write after Awake lands in slot 1.
	/// </summary>
	private void UpdatePlayerLog()
	{
		int logLength = this.positionLog.Length;
		int logFrameCount;
		this.logFrameCount = (logFrameCount = this.logFrameCount + 1);
		this.logFrameCount = logFrameCount % logLength;
		this.positionLog[this.logFrameCount] = base.transform.position;
		this.groundCheckLog[this.logFrameCount] = this.groundCheck.position;
		this.animationLog[this.logFrameCount] = this.supporterAnimationName;
		this.animationLogForShadow[this.logFrameCount] = this.nextAnimationName;
	}

	/// <summary>
	/// Reads the enabled effects into fields and into skillController, which must already exist.
	/// </summary>
	private void PlayerGiveSkills()
	{
		RunParameter instance = RunParameter.instance;
		this.isLastSpurt = instance.Last_Spurt;
		if (EffectUtil.IsEnable(EffectBase.Type.Last_Spurt))
		{
			this.endDashTime = EffectUtil.GetValue(EffectBase.Type.Last_Spurt, 100f);
		}
		if (EffectUtil.IsEnable(EffectBase.Type.AddScore_Jump))
		{
			this.addJumpScore = Mathf.FloorToInt(EffectUtil.GetValue(EffectBase.Type.AddScore_Jump));
		}
		if (EffectUtil.IsEnable(EffectBase.Type.AddScore_DoubleJump))
		{
			this.addDoubleJumpScore = Mathf.FloorToInt(EffectUtil.GetValue(EffectBase.Type.AddScore_DoubleJump));
		}
		if (EffectUtil.IsEnable(EffectBase.Type.AddScore_Distance10m))
		{
			this.skillController.SetAddDistanceDic(10, Mathf.FloorToInt(EffectUtil.GetValue(EffectBase.Type.AddScore_Distance10m)), 0);
		}
		if (EffectUtil.IsEnable(EffectBase.Type.AddScore_Distance100m))
		{
			this.skillController.SetAddDistanceDic(100, Mathf.FloorToInt(EffectUtil.GetValue(EffectBase.Type.AddScore_Distance100m)), 0);
		}
		if (EffectUtil.IsEnable(EffectBase.Type.AddScore_Distance500m))
		{
			this.skillController.SetAddDistanceDic(500, Mathf.FloorToInt(EffectUtil.GetValue(EffectBase.Type.AddScore_Distance500m)), 0);
		}
		if (EffectUtil.IsEnable(EffectBase.Type.AddScore_Distance1000m))
		{
			this.skillController.SetAddDistanceDic(1000, Mathf.FloorToInt(EffectUtil.GetValue(EffectBase.Type.AddScore_Distance1000m)), 0);
		}
		if (EffectUtil.IsEnable(EffectBase.Type.SingleJumpUp))
		{
			this.firstJumpForce = this.firstJumpPowerForce;
		}
		this.jumpUpSkillHave = EffectUtil.IsEnable(EffectBase.Type.LongPress_Jump);
		if (EffectUtil.IsEnable(EffectBase.Type.FirstDashUp))
		{
			// The FirstDashUp value is in ten-thousandths: 2500 raises the rate from 1 to 1.25.
			this.firstRocketTimeRate += EffectUtil.GetValue(EffectBase.Type.FirstDashUp) / 10000f;
		}
		if (EffectUtil.IsEnable(EffectBase.Type.Distance_Rocket))
		{
			this.skillController.distanceRocketMeter = Mathf.FloorToInt(EffectUtil.GetMinValue(EffectBase.Type.Distance_Rocket));
		}
		if (EffectUtil.IsEnable(EffectBase.Type.Distance_Magnet))
		{
			this.skillController.distanceMagnetMeter = Mathf.FloorToInt(EffectUtil.GetMinValue(EffectBase.Type.Distance_Magnet));
		}
		if (EffectUtil.IsEnable(EffectBase.Type.Distance_Ladder))
		{
			this.skillController.distanceLadderMeter = Mathf.FloorToInt(EffectUtil.GetMinValue(EffectBase.Type.Distance_Ladder));
		}
		if (EffectUtil.IsEnable(EffectBase.Type.Distance_Gigantic))
		{
			this.skillController.distanceGiganticMeter = Mathf.FloorToInt(EffectUtil.GetMinValue(EffectBase.Type.Distance_Gigantic));
		}
	}

	/// <summary>
	/// Seeds per-enemy resistance from RunParameter. The general pimento resistance then fills in
	/// any colour not already resisted. It also builds the effect-to-enemy and effect-to-sweets
	/// tables and enables the sweets that the run parameters grant.
	/// </summary>
	private void SetEffectDictionarys()
	{
		RunParameter instance = RunParameter.instance;
		this.enemyInvincible[RunSetting.Enemy.Meteo] = instance.ResistOnion;
		this.enemyInvincible[RunSetting.Enemy.BlackCloud] = instance.ResistBlackCloud;
		this.enemyInvincible[RunSetting.Enemy.Needle] = instance.ResistGas;
		this.enemyInvincible[RunSetting.Enemy.NormalCactus] = instance.ResistCactus;
		this.enemyInvincible[RunSetting.Enemy.TallCactus] = instance.ResistCactus;
		this.enemyInvincible[RunSetting.Enemy.TallEnemy] = instance.ResistCarrot;
		this.enemyInvincible[RunSetting.Enemy.FlyingRedEnemy] = instance.ResistRedPimento;
		this.enemyInvincible[RunSetting.Enemy.RedEnemy] = instance.ResistRedPimento;
		this.enemyInvincible[RunSetting.Enemy.FlyingYellowEnemy] = instance.ResistYellowPimento;
		this.enemyInvincible[RunSetting.Enemy.YellowEnemy] = instance.ResistYellowPimento;
		this.enemyInvincible[RunSetting.Enemy.FlyingEnemy] = instance.ResistGreenPimento;
		this.enemyInvincible[RunSetting.Enemy.NormalEnemy] = instance.ResistGreenPimento;
		this.enemyInvincible[RunSetting.Enemy.Broccoli] = instance.ResistBroccoli;
		this.enemyInvincible[RunSetting.Enemy.NormalTomato] = instance.ResistTomato;
		this.enemyInvincible[RunSetting.Enemy.BigTomato] = instance.ResistTomato;
		this.enemyInvincible[RunSetting.Enemy.Eggplant] = instance.ResistEggplant;
		this.enemyInvincible[RunSetting.Enemy.Pumpkin] = instance.ResistPumpkin;
		this.enemyInvincible[RunSetting.Enemy.DogSoldier] = instance.ResistSoldier;
		this.enemyInvincible[RunSetting.Enemy.Nursepaddy] = instance.ResistNursepaddy;
		if (!this.enemyInvincible[RunSetting.Enemy.FlyingRedEnemy])
		{
			this.enemyInvincible[RunSetting.Enemy.FlyingRedEnemy] = instance.ResistPimento;
		}
		if (!this.enemyInvincible[RunSetting.Enemy.RedEnemy])
		{
			this.enemyInvincible[RunSetting.Enemy.RedEnemy] = instance.ResistPimento;
		}
		if (!this.enemyInvincible[RunSetting.Enemy.FlyingYellowEnemy])
		{
			this.enemyInvincible[RunSetting.Enemy.FlyingYellowEnemy] = instance.ResistPimento;
		}
		if (!this.enemyInvincible[RunSetting.Enemy.YellowEnemy])
		{
			this.enemyInvincible[RunSetting.Enemy.YellowEnemy] = instance.ResistPimento;
		}
		if (!this.enemyInvincible[RunSetting.Enemy.FlyingEnemy])
		{
			this.enemyInvincible[RunSetting.Enemy.FlyingEnemy] = instance.ResistPimento;
		}
		if (!this.enemyInvincible[RunSetting.Enemy.NormalEnemy])
		{
			this.enemyInvincible[RunSetting.Enemy.NormalEnemy] = instance.ResistPimento;
		}
		this.enemyEffectType[EffectBase.Type.Resist_BlackCloud] = new List<RunSetting.Enemy>
		{
			RunSetting.Enemy.BlackCloud
		};
		this.enemyEffectType[EffectBase.Type.Resist_Onion] = new List<RunSetting.Enemy>
		{
			RunSetting.Enemy.Meteo
		};
		this.enemyEffectType[EffectBase.Type.Resist_Gas] = new List<RunSetting.Enemy>
		{
			RunSetting.Enemy.Needle
		};
		this.enemyEffectType[EffectBase.Type.Resist_Cactus] = new List<RunSetting.Enemy>
		{
			RunSetting.Enemy.NormalCactus,
			RunSetting.Enemy.TallCactus
		};
		this.enemyEffectType[EffectBase.Type.Resist_Pimento] = new List<RunSetting.Enemy>
		{
			RunSetting.Enemy.NormalEnemy,
			RunSetting.Enemy.FlyingEnemy,
			RunSetting.Enemy.RedEnemy,
			RunSetting.Enemy.FlyingRedEnemy,
			RunSetting.Enemy.YellowEnemy,
			RunSetting.Enemy.FlyingYellowEnemy
		};
		this.enemyEffectType[EffectBase.Type.Resist_RedPimento] = new List<RunSetting.Enemy>
		{
			RunSetting.Enemy.RedEnemy,
			RunSetting.Enemy.FlyingRedEnemy
		};
		this.enemyEffectType[EffectBase.Type.Resist_YellowPimento] = new List<RunSetting.Enemy>
		{
			RunSetting.Enemy.YellowEnemy,
			RunSetting.Enemy.FlyingYellowEnemy
		};
		this.enemyEffectType[EffectBase.Type.Resist_GreenPimento] = new List<RunSetting.Enemy>
		{
			RunSetting.Enemy.NormalEnemy,
			RunSetting.Enemy.FlyingEnemy
		};
		this.enemyEffectType[EffectBase.Type.Resist_Carrot] = new List<RunSetting.Enemy>
		{
			RunSetting.Enemy.TallEnemy
		};
		this.enemyEffectType[EffectBase.Type.Resist_Broccoli] = new List<RunSetting.Enemy>
		{
			RunSetting.Enemy.Broccoli
		};
		this.enemyEffectType[EffectBase.Type.Resist_Tomato] = new List<RunSetting.Enemy>
		{
			RunSetting.Enemy.NormalTomato,
			RunSetting.Enemy.BigTomato
		};
		this.enemyEffectType[EffectBase.Type.Resist_Eggplant] = new List<RunSetting.Enemy>
		{
			RunSetting.Enemy.Eggplant
		};
		this.enemyEffectType[EffectBase.Type.Resist_Pumpkin] = new List<RunSetting.Enemy>
		{
			RunSetting.Enemy.Pumpkin
		};
		this.enemyEffectType[EffectBase.Type.Resist_Soldier] = new List<RunSetting.Enemy>
		{
			RunSetting.Enemy.DogSoldier
		};
		this.enemyEffectType[EffectBase.Type.Resist_Nursepaddy] = new List<RunSetting.Enemy>
		{
			RunSetting.Enemy.Nursepaddy
		};
		this.sweetEffectType[EffectBase.Type.Cookies_Magnet] = new List<Ferromagnetism.SweetsType>
		{
			Ferromagnetism.SweetsType.Cookies
		};
		this.sweetEffectType[EffectBase.Type.Donuts_Magnet] = new List<Ferromagnetism.SweetsType>
		{
			Ferromagnetism.SweetsType.Donuts
		};
		this.sweetEffectType[EffectBase.Type.Cakes_Magnet] = new List<Ferromagnetism.SweetsType>
		{
			Ferromagnetism.SweetsType.Cakes
		};
		this.sweetEffectType[EffectBase.Type.Chocobi_Magnet] = new List<Ferromagnetism.SweetsType>
		{
			Ferromagnetism.SweetsType.Chocobi
		};
		this.sweetEffectType[EffectBase.Type.Confetties_Magnet] = new List<Ferromagnetism.SweetsType>
		{
			Ferromagnetism.SweetsType.Confetties
		};
		this.sweetEffectType[EffectBase.Type.Candys_Magnet] = new List<Ferromagnetism.SweetsType>
		{
			Ferromagnetism.SweetsType.Candys
		};
		this.sweetEffectType[EffectBase.Type.CottonCandy_Magnet] = new List<Ferromagnetism.SweetsType>
		{
			Ferromagnetism.SweetsType.CottonCandy
		};
		this.sweetEffectType[EffectBase.Type.Macaron_Magnet] = new List<Ferromagnetism.SweetsType>
		{
			Ferromagnetism.SweetsType.Macaron
		};
		this.sweetEffectType[EffectBase.Type.Curry_Magnet] = new List<Ferromagnetism.SweetsType>
		{
			Ferromagnetism.SweetsType.Curry
		};
		this.sweetEffectType[EffectBase.Type.Medal_Magnet] = new List<Ferromagnetism.SweetsType>
		{
			Ferromagnetism.SweetsType.Medal
		};
		if (instance.Cookies_Magnet)
		{
			this.EnableSweetsMagnetType(Ferromagnetism.SweetsType.Cookies);
		}
		if (instance.Donuts_Magnet)
		{
			this.EnableSweetsMagnetType(Ferromagnetism.SweetsType.Donuts);
		}
		if (instance.Cakes_Magnet)
		{
			this.EnableSweetsMagnetType(Ferromagnetism.SweetsType.Cakes);
		}
		if (instance.Chocobi_Magnet)
		{
			this.EnableSweetsMagnetType(Ferromagnetism.SweetsType.Chocobi);
		}
		if (instance.Confetties_Magnet)
		{
			this.EnableSweetsMagnetType(Ferromagnetism.SweetsType.Confetties);
		}
		if (instance.Candys_Magnet)
		{
			this.EnableSweetsMagnetType(Ferromagnetism.SweetsType.Candys);
		}
		if (instance.CottonCandy_Magnet)
		{
			this.EnableSweetsMagnetType(Ferromagnetism.SweetsType.CottonCandy);
		}
		if (instance.Macaron_Magnet)
		{
			this.EnableSweetsMagnetType(Ferromagnetism.SweetsType.Macaron);
		}
		if (instance.Curry_Magnet)
		{
			this.EnableSweetsMagnetType(Ferromagnetism.SweetsType.Curry);
		}
		if (instance.Medal_Magnet)
		{
			this.EnableSweetsMagnetType(Ferromagnetism.SweetsType.Medal);
		}
	}

	/// <summary>
	/// Turns off triple jump unless the skill effect still grants it.
	/// </summary>
	public void SetAdultTripleJumpOff()
	{
		RunParameter instance = RunParameter.instance;
		if (!instance.skillEffect.ContainsKey(EffectBase.Type.Skill_TripleJump))
		{
			this.isTripleJumpable = false;
		}
	}

	/// <summary>
	/// Gliding is kept while the skill still grants it. Otherwise it is disabled and the shared
	/// glide duration is set to zero.
	/// </summary>
	public void SetAdultGlidingOff()
	{
		RunParameter instance = RunParameter.instance;
		if (instance.skillEffect.ContainsKey(EffectBase.Type.Skill_Gliding))
		{
			return;
		}
		this.isGlidable = false;
		instance.SetGlideDurationTime(0f);
	}

	public float GetStartLadderTime()
	{
		return this.startLadderTime;
	}

	public void SetEnemyInvincibleON(RunSetting.Enemy enemy)
	{
		this.enemyInvincible[enemy] = true;
	}

	/// <summary>
	/// Clears every enemy the effect covers, then turns back on those still granted by an enabled
	/// skill. enemyEffect must be a Resist_ key added in SetEffectDictionarys, or the dictionary
	/// indexer throws. For Resist_Pimento, each colour first takes its own skill, and any colour
	/// still uncovered takes the general pimento skill.
	/// </summary>
	public void SetEnemyInvincibleOFF(EffectBase.Type enemyEffect)
	{
		for (int i = 0; i < this.enemyEffectType[enemyEffect].Count; i++)
		{
			this.enemyInvincible[this.enemyEffectType[enemyEffect][i]] = false;
		}
		switch (enemyEffect)
		{
		case EffectBase.Type.Resist_Onion:
			if (EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Onion))
			{
				this.enemyInvincible[RunSetting.Enemy.Meteo] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Onion);
			}
			break;
		case EffectBase.Type.Resist_BlackCloud:
			if (EffectUtil.IsEnableSkill(EffectBase.Type.Resist_BlackCloud))
			{
				this.enemyInvincible[RunSetting.Enemy.BlackCloud] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_BlackCloud);
			}
			break;
		case EffectBase.Type.Resist_Gas:
			if (EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Gas))
			{
				this.enemyInvincible[RunSetting.Enemy.Needle] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Gas);
			}
			break;
		case EffectBase.Type.Resist_Pimento:
			if (EffectUtil.IsEnableSkill(EffectBase.Type.Resist_RedPimento))
			{
				this.enemyInvincible[RunSetting.Enemy.FlyingRedEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_RedPimento);
				this.enemyInvincible[RunSetting.Enemy.RedEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_RedPimento);
			}
			if (EffectUtil.IsEnableSkill(EffectBase.Type.Resist_YellowPimento))
			{
				this.enemyInvincible[RunSetting.Enemy.FlyingYellowEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_YellowPimento);
				this.enemyInvincible[RunSetting.Enemy.YellowEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_YellowPimento);
			}
			if (EffectUtil.IsEnableSkill(EffectBase.Type.Resist_GreenPimento))
			{
				this.enemyInvincible[RunSetting.Enemy.FlyingEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_GreenPimento);
				this.enemyInvincible[RunSetting.Enemy.NormalEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_GreenPimento);
			}
			if (!this.enemyInvincible[RunSetting.Enemy.FlyingRedEnemy])
			{
				this.enemyInvincible[RunSetting.Enemy.FlyingRedEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Pimento);
			}
			if (!this.enemyInvincible[RunSetting.Enemy.RedEnemy])
			{
				this.enemyInvincible[RunSetting.Enemy.RedEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Pimento);
			}
			if (!this.enemyInvincible[RunSetting.Enemy.FlyingYellowEnemy])
			{
				this.enemyInvincible[RunSetting.Enemy.FlyingYellowEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Pimento);
			}
			if (!this.enemyInvincible[RunSetting.Enemy.YellowEnemy])
			{
				this.enemyInvincible[RunSetting.Enemy.YellowEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Pimento);
			}
			if (!this.enemyInvincible[RunSetting.Enemy.FlyingEnemy])
			{
				this.enemyInvincible[RunSetting.Enemy.FlyingEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Pimento);
			}
			if (!this.enemyInvincible[RunSetting.Enemy.NormalEnemy])
			{
				this.enemyInvincible[RunSetting.Enemy.NormalEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Pimento);
			}
			break;
		case EffectBase.Type.Resist_RedPimento:
			if (EffectUtil.IsEnableSkill(EffectBase.Type.Resist_RedPimento))
			{
				this.enemyInvincible[RunSetting.Enemy.FlyingRedEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_RedPimento);
				this.enemyInvincible[RunSetting.Enemy.RedEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_RedPimento);
			}
			if (EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Pimento))
			{
				this.enemyInvincible[RunSetting.Enemy.FlyingRedEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Pimento);
				this.enemyInvincible[RunSetting.Enemy.RedEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Pimento);
			}
			break;
		case EffectBase.Type.Resist_YellowPimento:
			if (EffectUtil.IsEnableSkill(EffectBase.Type.Resist_YellowPimento))
			{
				this.enemyInvincible[RunSetting.Enemy.FlyingYellowEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_YellowPimento);
				this.enemyInvincible[RunSetting.Enemy.YellowEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_YellowPimento);
			}
			if (EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Pimento))
			{
				this.enemyInvincible[RunSetting.Enemy.FlyingYellowEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Pimento);
				this.enemyInvincible[RunSetting.Enemy.YellowEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Pimento);
			}
			break;
		case EffectBase.Type.Resist_GreenPimento:
			if (EffectUtil.IsEnableSkill(EffectBase.Type.Resist_GreenPimento))
			{
				this.enemyInvincible[RunSetting.Enemy.FlyingEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_GreenPimento);
				this.enemyInvincible[RunSetting.Enemy.NormalEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_GreenPimento);
			}
			if (EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Pimento))
			{
				this.enemyInvincible[RunSetting.Enemy.FlyingEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Pimento);
				this.enemyInvincible[RunSetting.Enemy.NormalEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Pimento);
			}
			break;
		case EffectBase.Type.Resist_Cactus:
			if (EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Cactus))
			{
				this.enemyInvincible[RunSetting.Enemy.NormalCactus] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Cactus);
				this.enemyInvincible[RunSetting.Enemy.TallCactus] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Cactus);
			}
			break;
		case EffectBase.Type.Resist_Carrot:
			if (EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Carrot))
			{
				this.enemyInvincible[RunSetting.Enemy.TallEnemy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Carrot);
			}
			break;
		case EffectBase.Type.Resist_Broccoli:
			if (EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Broccoli))
			{
				this.enemyInvincible[RunSetting.Enemy.Broccoli] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Broccoli);
			}
			break;
		case EffectBase.Type.Resist_Tomato:
			if (EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Tomato))
			{
				this.enemyInvincible[RunSetting.Enemy.NormalTomato] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Tomato);
				this.enemyInvincible[RunSetting.Enemy.BigTomato] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Tomato);
			}
			break;
		case EffectBase.Type.Resist_Eggplant:
			if (EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Eggplant))
			{
				this.enemyInvincible[RunSetting.Enemy.Eggplant] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Eggplant);
			}
			break;
		case EffectBase.Type.Resist_Pumpkin:
			if (EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Pumpkin))
			{
				this.enemyInvincible[RunSetting.Enemy.Pumpkin] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Pumpkin);
			}
			break;
		case EffectBase.Type.Resist_Soldier:
			if (EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Soldier))
			{
				this.enemyInvincible[RunSetting.Enemy.DogSoldier] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Soldier);
			}
			break;
		case EffectBase.Type.Resist_Nursepaddy:
			if (EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Nursepaddy))
			{
				this.enemyInvincible[RunSetting.Enemy.Nursepaddy] = EffectUtil.IsEnableSkill(EffectBase.Type.Resist_Nursepaddy);
			}
			break;
		}
	}

	/// <summary>
	/// Fire mode resists every enemy, and spinning does when Resist_Spin is enabled. Otherwise the
	/// per-enemy flag decides, and an enemy missing from the map counts as not resisted.
	/// </summary>
	public bool GetEnemyInvincible(RunSetting.Enemy enemy)
	{
		return this.isFireMode || (this.isSpinning && EffectUtil.IsEnable(EffectBase.Type.Resist_Spin)) || (this.enemyInvincible.ContainsKey(enemy) && this.enemyInvincible[enemy]);
	}

	public void SetAdultHpZero()
	{
		this.adultBarrierHP = 0;
	}

	public void FinishAdultBarrier()
	{
		RunCommon.scene.AdultCharacterAnimationSecondZero();
	}

	public void EnableSweetsMagnetType(Ferromagnetism.SweetsType sweetType)
	{
		this.enabledSweets |= sweetType;
	}

	/// <summary>
	/// Keeps the bits while the skill effect still grants them; otherwise clears them. effect must
	/// be a *_Magnet key.
	/// </summary>
	public void DisableSweetsMangetType(EffectBase.Type effect)
	{
		RunParameter instance = RunParameter.instance;
		if (instance.skillEffect.ContainsKey(effect))
		{
			return;
		}
		for (int i = 0; i < this.sweetEffectType[effect].Count; i++)
		{
			Ferromagnetism.SweetsType sweetsType = this.sweetEffectType[effect][i];
			this.enabledSweets &= ~sweetsType;
		}
	}

	/// <summary>
	/// True when any of the given bits is set.
	/// </summary>
	public bool CheckSweetsMagnetType(Ferromagnetism.SweetsType sweetType)
	{
		return (this.enabledSweets & sweetType) != (Ferromagnetism.SweetsType)0;
	}

	/// <summary>
	/// Resets each effect to what skillEffect still grants, or otherwise to zero or the default
	/// force.
	/// </summary>
	public void SetAdultSkillValueOff(EffectBase.Type effect)
	{
		RunParameter instance = RunParameter.instance;
		RunSceneController scene = RunCommon.scene;
		switch (effect)
		{
		case EffectBase.Type.SingleJumpUp:
			if (!instance.skillEffect.ContainsKey(EffectBase.Type.SingleJumpUp))
			{
				this.firstJumpForce = this.defaultFirstJumpForce;
			}
			break;
		case EffectBase.Type.LongPress_Jump:
			if (!instance.skillEffect.ContainsKey(EffectBase.Type.LongPress_Jump))
			{
				this.jumpUpSkillHave = false;
			}
			break;
		case EffectBase.Type.AddScore_Jump:
			this.addJumpScore = 0;
			if (instance.skillEffect.ContainsKey(EffectBase.Type.AddScore_Jump))
			{
				this.addJumpScore = Mathf.FloorToInt(instance.skillEffect[EffectBase.Type.AddScore_Jump]);
			}
			break;
		case EffectBase.Type.AddScore_DoubleJump:
			this.addDoubleJumpScore = 0;
			if (instance.skillEffect.ContainsKey(EffectBase.Type.AddScore_DoubleJump))
			{
				this.addDoubleJumpScore = Mathf.FloorToInt(instance.skillEffect[EffectBase.Type.AddScore_DoubleJump]);
			}
			break;
		case EffectBase.Type.AddScore_Distance10m:
			if (instance.skillEffect.ContainsKey(EffectBase.Type.AddScore_Distance10m))
			{
				this.skillController.SetAddDistanceDic(10, Mathf.FloorToInt(instance.skillEffect[EffectBase.Type.AddScore_Distance10m]), 0);
			}
			else
			{
				this.skillController.SetAddDistanceDic(10, 0, 0);
			}
			break;
		case EffectBase.Type.AddScore_Distance100m:
			if (instance.skillEffect.ContainsKey(EffectBase.Type.AddScore_Distance100m))
			{
				this.skillController.SetAddDistanceDic(100, Mathf.FloorToInt(instance.skillEffect[EffectBase.Type.AddScore_Distance100m]), 0);
			}
			else
			{
				this.skillController.SetAddDistanceDic(100, 0, 0);
			}
			break;
		case EffectBase.Type.AddScore_Distance500m:
			if (instance.skillEffect.ContainsKey(EffectBase.Type.AddScore_Distance500m))
			{
				this.skillController.SetAddDistanceDic(500, Mathf.FloorToInt(instance.skillEffect[EffectBase.Type.AddScore_Distance500m]), 0);
			}
			else
			{
				this.skillController.SetAddDistanceDic(500, 0, 0);
			}
			break;
		case EffectBase.Type.AddScore_Distance1000m:
			if (instance.skillEffect.ContainsKey(EffectBase.Type.AddScore_Distance1000m))
			{
				this.skillController.SetAddDistanceDic(1000, Mathf.FloorToInt(instance.skillEffect[EffectBase.Type.AddScore_Distance1000m]), 0);
			}
			else
			{
				this.skillController.SetAddDistanceDic(1000, 0, 0);
			}
			break;
		case EffectBase.Type.Distance_Rocket:
			this.skillController.distanceRocketMeter = 0;
			if (instance.skillEffect.ContainsKey(EffectBase.Type.Distance_Rocket))
			{
				this.skillController.distanceRocketMeter = Mathf.FloorToInt(instance.skillEffect[EffectBase.Type.Distance_Rocket]);
				// Recomputes how many interval marks have passed since deadMileage: mileage 1250,
				// deadMileage 200 and a 100 m meter give 10.
				this.skillController.distanceRocketCount = Mathf.FloorToInt((scene.mileage - this.deadMileage) / (float)this.skillController.distanceRocketMeter);
			}
			break;
		case EffectBase.Type.Distance_Magnet:
			this.skillController.distanceMagnetMeter = 0;
			if (instance.skillEffect.ContainsKey(EffectBase.Type.Distance_Magnet))
			{
				this.skillController.distanceMagnetMeter = Mathf.FloorToInt(instance.skillEffect[EffectBase.Type.Distance_Magnet]);
				this.skillController.distanceMagnetCount = Mathf.FloorToInt((scene.mileage - this.deadMileage) / (float)this.skillController.distanceMagnetMeter);
			}
			break;
		case EffectBase.Type.Distance_Ladder:
			this.skillController.distanceLadderMeter = 0;
			if (instance.skillEffect.ContainsKey(EffectBase.Type.Distance_Ladder))
			{
				this.skillController.distanceLadderMeter = Mathf.FloorToInt(instance.skillEffect[EffectBase.Type.Distance_Ladder]);
				this.skillController.distanceLadderCount = Mathf.FloorToInt((scene.mileage - this.deadMileage) / (float)this.skillController.distanceLadderMeter);
			}
			break;
		case EffectBase.Type.Distance_Gigantic:
			this.skillController.distanceGiganticMeter = 0;
			if (instance.skillEffect.ContainsKey(EffectBase.Type.Distance_Gigantic))
			{
				this.skillController.distanceGiganticMeter = Mathf.FloorToInt(instance.skillEffect[EffectBase.Type.Distance_Gigantic]);
				this.skillController.distanceGiganticCount = Mathf.FloorToInt((scene.mileage - this.deadMileage) / (float)this.skillController.distanceGiganticMeter);
			}
			break;
		}
	}

	/// <summary>
	/// Only a rate raised above 1 by FirstDashUp is reported to the scene.
	/// </summary>
	public void AdultFirstRocketTimeRateOff()
	{
		if ((double)this.firstRocketTimeRate <= 1.0)
		{
			return;
		}
		RunCommon.scene.AdultFirstRocketSkillTimeSet();
	}
}
