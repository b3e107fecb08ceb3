/*
 * Drives one racer in a battle run: the local player (isMyPlayer), read from touch input and sent
 * out through the scene controller, or a remote one, steered by jumpFlag, spinFlag and glideFlag
 * set from outside. Update first finishes a staged start-up (InnerAwake, then a start delay that
 * depends on the slot, then InnerStart). After that it reads ground contact, input, glide and spin
 * each frame and queues jumps as trigger flags. FixedUpdate runs the timed modes (dead,
 * invincible, ladder, barrier, dash, unrival) and turns the queued triggers into Rigidbody2D
 * velocity. The timed modes share the nested ActiveTimer, and speed changes go through ChangeSpeed
 * and the velocityX property.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// バトル用プレイヤー操作クラス
/// </summary>
public class BattlePlayerController : MonoBehaviour {

	/// <summary>
	/// ジャンプしながら滑空可能か
	/// </summary>
	public bool isGlidable;

	/// <summary>
	/// 無敵状態か
	/// </summary>
	public bool isInvincibleMode;

	/// <summary>
	/// 梯子状態か
	/// </summary>
	public bool isLadderMode;

	/// <summary>
	/// バリア状態か
	/// </summary>
	public bool isBarrierMode;

	/// <summary>
	/// ダッシュ状態か
	/// </summary>
	public bool isDashMode;
    /// <summary>
    /// お菓子箱状態か
    /// </summary>
    public bool isSweetsBoxMode;

    /// <summary>
    /// 接地しているか
    /// </summary>
    public bool isGrounded { get; private set; }
	/// <summary>
	/// 滑空しているか
	/// </summary>
	bool isGliding;
	/// <summary>
	/// 落下中か（ダブルジャンプ対象外）
	/// </summary>
	public bool isFalling { get; private set; }
	/// <summary>
	/// スピン中か
	/// </summary>
	public bool isSpinning { get; private set; }
	/// <summary>
	/// True while collisions with the PlayerCloud layer are being ignored; SetCloudConfrict flips
	/// it and applies it to the physics settings.
	/// </summary>
	bool isCloudTrigger;

	/// <summary>
	/// 滑空フラグ
	/// </summary>
	public bool glideFlag;
	/// <summary>
	/// スピンフラグ
	/// </summary>
	public bool spinFlag;
	/// <summary>
	/// ジャンプフラグ
	/// </summary>
	public bool jumpFlag;


	/// <summary>
	/// Set by StartDeadMode and cleared by EndDeadMode; while true, Update skips input and
	/// FixedUpdate only runs the revive countdown.
	/// </summary>
	bool isDead;
	/// <summary>
	/// Respawn point: the x of death (or a supplied position) with y forced to 7. EndDeadMode
	/// teleports here.
	/// </summary>
	Vector3 deadPosition;
	/// <summary>
	/// バトル速度レベル
	/// </summary>
	public int speedLevel;
	/// <summary>
	/// スピンになるまでの長押し時間
	/// </summary>
	public float tapInterval = 0.5f;
	/// <summary>
	/// Jump stages used this air time. Landing clears all three, and walking off a ledge sets
	/// firstJumped, so only the double (and triple) jump stays available.
	/// </summary>
	bool firstJumped;
	bool secondJumped;
	bool thirdJumped;

	/// <summary>
	/// Gravity is stored and then zeroed here, so the body cannot fall during the start-up stages;
	/// InnerStart puts it back.
	/// </summary>
	void Awake () {
		transform.position = defaultPosition;
		effect = transform.Find ("PlayerEffectController").GetComponent<PlayerEffectController> ();
		tagSprite = transform.Find ("PlayerTag").GetComponent<TagController> ();
		defaultGravityScale = GetComponent<Rigidbody2D> ().gravityScale;
		GetComponent<Rigidbody2D> ().gravityScale = 0.0f;
		isUnrivalMode = false;
	}

	/// <summary>
	/// Called from Update every frame until every cached reference resolves and the scene reports
	/// initialized. Each early return leaves innerAwaked false, so the lookups are simply tried
	/// again next frame.
	/// </summary>
	void InnerAwake() {
		touch = RefCache.Get<TouchController>("TouchController");
		scene = RefCache.Get<BattleSceneController> ("BattleSceneController");
		runCamera = RefCache.Get<BattleCameraController> ("CameraController");
		anime = anime ? anime : GetComponent <Animator> ();
		ground = RefCache.Get<BattleGroundController> ("BattleGroundController");

		if (!scene) return;
		if (!runCamera) return;
		if (!touch) return;
		if (!anime) return;
		if (!ground) return;
		if (!scene.initialized) return;

		cameraTransform = runCamera.transform;
		groundCheck = transform.Find ("GroundCheck");
		headCheck = transform.Find ("HeadCheck");

		// Each slot (1 to 4) gets its own "Battle{slot}" layer, and collisions with the other
		// three slot layers are turned off, so racers pass through one another.
		gameObject.layer = LayerMask.NameToLayer (string.Format ("Battle{0}", slot));
		for (var i = 1; i <= 4; ++i) {
			if (i == slot) continue;
			Physics2D.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer (string.Format ("Battle{0}", i)), true);
		}
		// Mask for the landing linecasts in Update; ground, clouds and ladders all count as
		// something to stand on.
		groundCheckLayer =  1 << LayerMask.NameToLayer ("Ground") | 1 << LayerMask.NameToLayer ("PlayerCloud") | 1 << LayerMask.NameToLayer ("Ladder");

		if (isMyPlayer) {
			// 前髪とタグの表示順修正
			SpriteRenderer spriteRenderer = (SpriteRenderer)transform.Find ("SpriteBase").Find ("Sprite").GetComponent<SpriteRenderer> ();
			spriteRenderer.sortingOrder = 5;

			tagSprite.ChangeTag (slot);

			// Only the local player collides with Banana and SweetsBox objects; remote racers
			// ignore those layers.
			Physics2D.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Banana"), false);
			Physics2D.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("SweetsBox"), false);
		} else {
			anime.SetLayerWeight (2, 0.5f);
			tagSprite.ChangeTag (slot);
			ApplyTags ();

			Physics2D.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Banana"), true);
			Physics2D.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("SweetsBox"), true);
		}
		Physics2D.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("PlayerCloud"), isCloudTrigger);
		Physics2D.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Ladder"), false);
		Physics2D.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Meteo"), false);
		Physics2D.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Ground"), false);
		Physics2D.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Default"), false);

		runStartTimer.Initialize ();
		// Start delay grows with slot but flattens out: slot 1 gives 0, slot 2 gives 0.95 − 0.12 =
		// 0.83 s, slot 3 gives 1.9 − 0.48 = 1.42 s, slot 4 gives 2.85 − 1.08 = 1.77 s.
		float time = (0.95f * (slot - 1) - 0.12f * Mathf.Pow((slot - 1), 2));
		runStartTimer.TimeExtension (time);

		innerAwaked = true;
	}

	/// <summary>
	/// Creates the two camera-edge tag markers for a remote racer, parented to the UI camera object
	/// and coloured for this slot.
	/// </summary>
	void ApplyTags() {
		if (isMyPlayer) {
			return;
		}
		GameObject uiCamera = RefCache.Get<GameObject> ("RunUICameraObject");

		GameObject tag = MonoBehaviour.Instantiate (Resources.Load ("Prefabs/Battle/CameraRtag")) as GameObject;
		TagController tagCtrl = tag.transform.GetComponent<TagController> ();
		tagCtrl.transform.parent = uiCamera.transform;
		tagCtrl.ChangeTag (slot);

		GameObject tag2 = MonoBehaviour.Instantiate (Resources.Load ("Prefabs/Battle/CameraLtag")) as GameObject;
		TagController tagCtrl2 = tag2.transform.GetComponent<TagController> ();
		tagCtrl2.transform.parent = uiCamera.transform;
		tagCtrl2.ChangeTag (slot);
	}

	/// <summary>
	/// Runs once after the start delay. It restores gravity and applies the per-slot battle status
	/// (triple jump, glide time, barrier HP) from PlayersManager.
	/// </summary>
	void InnerStart() {
		deadPosition = Vector3.zero;

		GetComponent<Rigidbody2D> ().gravityScale = defaultGravityScale;

		PlayersManager pm = PlayersManager.instance;
		PlayersManager.BattleStatus preFix = pm.battleStatus [slot];
		isTripleJumpable = preFix.tripleJump;
		glideDuration = preFix.glideDuration;
		StartBarrierMode (preFix.barrierHP);

		springTrigger = false;

		// コスプレ用
		StatusInfo status = (from s in pm.playersStatus.Values where s.slot == slot select s).FirstOrDefault ();
		// Both early returns leave innerStarted false, so Update calls InnerStart again on the
		// next frame and redoes the steps above.
		if (status == null) return;
		CosplayBase cosBase = (CosplayBase)GameData.masterData.GetList ("cosplay_base").Find (s => s ["card_id"] == status.cosplayID.ToString ());
		if (cosBase == null) return;
		// Master data holds the death time in hundredths of a second, so a dead_duration of 150
		// gives 1.5 s.
		deadDuration = cosBase.dead_duration / 100.0f;

		// Slots 2 to 4 start at speed level 9 and are held back later in Update until they fall
		// into line behind slot 1.
		if (slot > 1) {
			ChangeSpeed (9);
		} else {
			runStartSet = true;
		}

		if (Debug.isDebugBuild && isMyPlayer && pm.TestSpeedID > 0) {
			ChangeSpeed (pm.TestSpeedID);
			scene.sendSpeedChange (slot, pm.TestSpeedID);
		}

		innerStarted = true;
	}

	// Update is called once per frame
	void Update () {
		// Update runs the start-up stages strictly in order and spends one frame on each. Nothing
		// else runs until innerAwaked, the start timer and innerStarted are all done.
		if (!innerAwaked) {
			InnerAwake ();
			return;
		}
		if (runStartTimer.isActive) {
			runStartTimer.Update ();
			return;
		}

		if (!innerStarted) {
			InnerStart ();
			return;
		}

		if (Time.timeScale == 0.0f) return;

		// Lines a trailing racer up behind the slot 1 leader, 3.5 units per slot. For slot 3 the
		// gap is 7, so with the leader at x = 0 and this racer at −6, −6 + 7 > 0 snaps it to −7
		// and stops it at speed 0.
		if (!runStartSet) {
			PlayersManager pm = PlayersManager.instance;
			foreach (KeyValuePair<string,BattlePlayerController> obj in pm.playerControllers) {
				if (obj.Value.slot != 1)
					continue;
				float leaderX = obj.Value.transform.position.x;
				float pos = (slot - 1) * 3.5f;
				Vector3 position = transform.position;
				if (position.x + pos > leaderX) {
					position.x = leaderX - pos;
					transform.position = position;
					ChangeSpeed (0);
					runStartSet = true;
				}
			}
		}

		// 自キャラが画面外だったら死
		if (runCamera.transform.position.y - transform.position.y > 20.0f) {
			Kill ();
		}

		// A dash asked for through SetStartDashTime waits until the camera body is moving right,
		// then starts and clears the pending time.
		if (startDashTime > 0.0f) {
			if (cameraTransform.GetComponent<Rigidbody2D> ().velocity.x > 0.0f) {
				StartDashMode (startDashTime);
				startDashTime = 0.0f;
			}
		}

		if (isDead) {
			effect.SetRun (false);
			effect.SetRolling (false);
			effect.SetRocket (false);
			effect.SetSpin (false);
			effect.SetHoldOn (false);
			if (GetComponent<Rigidbody2D> ().gravityScale != defaultGravityScale) {
				GetComponent<Rigidbody2D> ().gravityScale = defaultGravityScale;
			}
			// The death animation and its knock-back velocity (−5, 25) are started only once, when
			// the @dead state is not already playing.
			if (!anime.GetCurrentAnimatorStateInfo (0).IsName (gameObject.name + "@dead")) {
				anime.Play (gameObject.name + "@dead");
				GetComponent<Rigidbody2D> ().velocity = new Vector2 (-5.0f, 25.0f);
			}
			return;
		} else if (isDashMode) {
			effect.SetRun (false);
			effect.SetSpin (false);
			effect.SetRolling (false);
			if (!effect.isActiveRocket) {
				if (anime.GetCurrentAnimatorStateInfo (0).IsName (gameObject.name + "@dash")) {
					effect.SetRocket (true);
				}
			}
			return;
		} else {
			// 地面判定
			isGrounded = false;
			// 下向きに移動中は、先端３点のチェック
			if (GetComponent<Rigidbody2D> ().velocity.y <= 0.0f) {
				Vector3 positionCal;
				positionCal = groundCheck.position;
				positionCal.x -= 0.5f;
				for (int i = 0; i < 3; ++i) {
					isGrounded |= Physics2D.Linecast (transform.position, positionCal, groundCheckLayer);
					positionCal.x += 0.5f;
				}
				if (isGrounded) {
					if (firstJumped || secondJumped || thirdJumped || isFalling) {
						if (scene.gameModeType == GameData.GameMode.Story) {
							AudioPlayer.PlaySE ("Grounded");
						}
					}
				}
			}
			if (isGrounded) {
				firstJumped = false;
				secondJumped = false;
				thirdJumped = false;
				isFalling = false;
			}

			//滑空を考慮して下向きに移動中
			if(!isGrounded) {
				// Falling means airborne with non-positive vertical speed; it then marks the first
				// jump as used.
				isFalling = GetComponent<Rigidbody2D> ().velocity.y <= 0.0f;
			}

			if (isFalling && !firstJumped) {
				firstJumped = true;
			}

			// ジャンプ操作
			if (springTrigger || hopTrigger) {
				isGrounded = false;
				isFalling = false;
			} else if (InputJump ()) {
				if (isMyPlayer) {
					if (!firstJumped || !secondJumped || (isTripleJumpable && !thirdJumped)) {
						// Local jumps are delayed 0.05 s by jumpTimer and broadcast at once.
						// Remote jumps use a 0 s delay, so JumpTimerUpdate raises jumpTrigger on
						// this same frame.
						JumpTimerStart (0.05f);
						scene.sendJump (slot, transform.position);
					}
				} else {
					JumpTimerStart (0.0f);
				}
			}
			JumpTimerUpdate ();
	
			// Until the second jump is used, the glide timer is topped up to glideDuration + 0.05
			// s. Gravity is only lowered after 0.05 s has elapsed, which leaves glideDuration
			// seconds of low-gravity glide. After the glide ends the timer is reset and stays
			// empty until landing clears secondJumped.
			if (isGlidable) {
				if (!(secondJumped || glideTimer.isActive)) {
					glideTimer.TimeExtension (glideDuration + 0.05f);
				}
			}
				
			// 滑空状
			if(InputGlide() && glideTimer.isActive) {
				// The first frame of glide input only sets isGliding. Later frames advance the
				// timer and, once, zero vertical speed and set gravity to 0.5.
				if (isGliding) {
					glideTimer.Update ();
					if (glideTimer.elapsed >= 0.05f && GetComponent<Rigidbody2D> ().gravityScale != 0.5f) {
						Vector2 velocity = GetComponent<Rigidbody2D> ().velocity;
						velocity.y = 0.0f;
						GetComponent<Rigidbody2D> ().velocity = velocity;
						GetComponent<Rigidbody2D> ().gravityScale = 0.5f;
						if (scene.gameModeType == GameData.GameMode.Story) {
							AudioUtil.PlaySingleVoice ("say_hold_on");
						}
					}
				}else{
					isGliding = true;
				}
			} else{
				if(isGliding) {
					glideTimer.Initialize ();
					GetComponent<Rigidbody2D> ().gravityScale = defaultGravityScale;
					isGliding = false;
				}
			}

			// スピン状態
			bool spinInput = InputSpin ();
			// Letting go of a held spin while grounded launches a first jump: firstJumped is
			// already clear from the landing, so JumpTimerEnd-style flags are set directly here.
			if (isSpinning && !spinInput && isGrounded && !hopTrigger) {
				jumpTrigger = true;
				secondJumped = false;
				thirdJumped = false;
				isGrounded = false;
				isFalling = false;
			}
			if (spinInput && !isSpinning) {
				spinTimer.Initialize ();
				spinTimer.TimeExtension (0.05f);
				isSpinning = true;
			} else if (spinInput && spinTimer.isActive) {
				spinTimer.Update ();
			} else if (!spinInput) {
				isSpinning = false;
			}

			if (isSpinning) {
				effect.SetRun (false);
				effect.SetSpin (true);
			} else if (isGrounded) {
				effect.SetRun (true);
				effect.SetSpin (false);
			} else {
				effect.SetRun (false);
				effect.SetSpin (false);
			}
		}
		//モーション更新
		UpdateAnimation ();
	}

	/// <summary>
	/// FixedUpdate applies physics only after both start-up stages are done. A dead body is frozen
	/// once it drops below y = −32.
	/// </summary>
	void FixedUpdate() {
		if (!innerAwaked || !innerStarted) return;

		if (isDead) {
			if ((transform.position.y) < -32.0f) {
				GetComponent<Rigidbody2D> ().gravityScale = 0.0f;
				GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
			}
			UpdateDeadMode ();
			return;
		} else {
			UpdateInvincibleMode ();
			UpdateLadderMode ();
			UpdateBarrierMode ();
			UpdateDashMode ();
			UpdateUnrivalMode ();

			itemBoxTimer.Update ();
		}

		// During a dash UpdateDashMode has already set the velocity, so queued triggers are left
		// alone.
		if (isDashMode)
			return;

		Vector2 velocity = GetComponent<Rigidbody2D> ().velocity;
		velocity.x = innerVelocityX;

		// Triggers are handled spring, then hop, then jump. Spring clears the other two and hop
		// clears jumpTrigger, so a spring overrides both on the same step. Each leaves the second
		// jump available.
		if (springTrigger) {
			springTrigger = false;
			velocity.y = springForce;
			firstJumped = true;
			secondJumped = false;
			thirdJumped = false;
			jumpTrigger = false;
			hopTrigger = false;
            if (isMyPlayer && scene.gameModeType == GameData.GameMode.Story) {
				// Time.frameCount modulo 3 picks one of three voice lines, which varies the choice
				// from spring to spring.
				switch ((Time.frameCount % 3)) {
				case 0:
					AudioUtil.PlaySingleVoice ("say_spring_a");
					break;
				case 1:
					AudioUtil.PlaySingleVoice ("say_spring_b");
					break;
				case 2:
					AudioUtil.PlaySingleVoice ("say_spring_c");
					break;
				}
				AudioPlayer.PlaySE ("Spring");
			}
		}

		if (hopTrigger) {
			hopTrigger = false;
			velocity.y = hopForce;
			firstJumped = true;
			secondJumped = false;
			thirdJumped = false;
			jumpTrigger = false;
			if (isMyPlayer && scene.gameModeType == GameData.GameMode.Story) {
				if((Time.frameCount % 2) == 1) AudioUtil.PlaySingleVoice ("say_stamp_a");
				else AudioUtil.PlaySingleVoice ("say_stamp_b");
				AudioPlayer.PlaySE ("Stamp");
			}
		}

		if (jumpTrigger) {
			jumpTrigger = false;
			// jumpTrigger uses the first unused stage. First jump uses firstJumpForce, second uses
			// secondJumpForce, and the third only when isTripleJumpable. If all are used the
			// trigger is just dropped.
			if(!firstJumped) {
				velocity.y = firstJumpForce;
				firstJumped = true;
				secondJumped = false;
				thirdJumped = false;
                if (scene.gameModeType == GameData.GameMode.Story) {
                    AudioPlayer.PlaySE("Jump");
                }
				if (isMyPlayer) {
					if (scene.gameModeType == GameData.GameMode.Story) {
						switch ((Time.frameCount % 3)) {
						case 0:
							AudioUtil.PlayVoice ("say_jump_a");
							break;
						case 1:
							AudioUtil.PlayVoice ("say_jump_b");
							break;
						case 2:
							AudioUtil.PlayVoice ("say_jump_c");
							break;
						}
						AudioPlayer.PlaySE ("Jump");
					}
					scene.CountUpObject ("Jump");
				}
				effect.GenerateFirstJump ();
			}else if (!secondJumped) {
				velocity.y = secondJumpForce;
				secondJumped = true;
				if (isMyPlayer) {
                    if (scene.gameModeType == GameData.GameMode.Story) {
						AudioUtil.PlayVoice ("say_double_jump");
						AudioPlayer.PlaySE ("DoubleJump");
					}
					scene.CountUpObject ("DoubleJump");
				}
				effect.GeneratePreRolling ();
				effect.GenerateSecondJump ();
			} else if(isTripleJumpable && !thirdJumped) {
				velocity.y = thirdJumpForce;
				thirdJumped = true;
                if (isMyPlayer && scene.gameModeType == GameData.GameMode.Story) {
					AudioUtil.PlayVoice ("say_double_jump");
					AudioPlayer.PlaySE ("DoubleJump");
				}
				effect.GeneratePreRolling ();
				effect.GenerateSecondJump ();
				if (isMyPlayer) {
					scene.CountUpObject ("TripleJump");
				}
			}
		}

		// Vertical speed from physics is kept unless a trigger replaced it; horizontal speed is
		// always forced to the current run speed.
		GetComponent<Rigidbody2D> ().velocity = velocity;
	}

	/// <summary>
	/// 死ぬ
	/// </summary>
	public void Kill() {
		if (isDead)
			return;
		StartDeadMode (deadDuration);
        // isDead is checked again because StartDeadMode may return without changing state.
        if (scene.gameModeType == GameData.GameMode.Story && isDead) {
            if (isMyPlayer) AudioUtil.PlayVoice("say_dead");
        }
	}

	/// <summary>
	/// ダメージを受ける
	/// </summary>
	public void Damage() {
		if (isDead || isInvincibleMode || isUnrivalMode) {
			return;
		}
		if (isMyPlayer && scene.gameModeType == GameData.GameMode.Story) {
			AudioPlayer.PlaySE ("Damage");
		}
		// A barrier point absorbs one hit and grants 5 s of invincibility. With no barrier left
		// the hit kills.
		if (barrierHP > 0) {
			barrierHP -= 1;
			StartInvincibleMode (5.0f);
			if (isMyPlayer && scene.gameModeType == GameData.GameMode.Story) {
				AudioUtil.PlayVoice ("say_damage");
			}
		} else {
			Kill ();
		}
	}

	/// <summary>
	/// バナナダメージを受ける
	/// </summary>
	public void BananaDamage() {
		if (isDead || isInvincibleMode || isUnrivalMode) {
			return;
		}
		if (barrierHP > 0) {
			barrierHP -= 1;
			StartInvincibleMode (5.0f);
			if (isMyPlayer && scene.gameModeType == GameData.GameMode.Story) {
				AudioUtil.PlayVoice ("say_damage");
			}
		} else {
			Kill ();		// 直になったらバナナダメージ死演出
		}
		// The banana death effect is shown only when this hit actually killed.
		if (isDead) {
			effect.SetBanana (true);
		}
		if (isMyPlayer) {
			if (scene.gameModeType == GameData.GameMode.Story) {
				AudioPlayer.PlaySE ("BananaDamage");
				AudioUtil.PlaySingleVoice ("banana_touch");
			}
			// Only the local player reports banana hits to the network; remote copies learn of
			// them through that message.
			scene.sendBananaDamage (slot);
		}
	}

	/// <summary>
	/// ジャンプフラグON
	/// </summary>
	public void ForceJump() {
		// Read only by InputJump's remote-player branch, where it is consumed once.
		jumpFlag = true;
	}

	/// <summary>
	/// The force is stored and applied in the next FixedUpdate. A second hop before then, or one
	/// during a dash or death, is ignored.
	/// </summary>
	public void Hop(float hoppingForce) {
		if (isDashMode || isDead || hopTrigger)
			return;
		hopForce = hoppingForce;
		hopTrigger = true;
	}

	public void Spring(float springForce) {
		if (isDashMode || isDead || springTrigger)
			return;
		this.springForce = springForce;
		springTrigger = true;
	}

	public bool IsDead() {
		return isDead;
	}

	void JumpTimerStart(float time) {
		jumpTimerOn = true;
		jumpTimer.Initialize ();
		jumpTimer.TimeExtension (time);
	}

	void JumpTimerUpdate() {
		if (!jumpTimerOn)
			return;
		if (!jumpTimer.isActive) {
			JumpTimerEnd ();
		}
		jumpTimer.Update ();
	}

	void JumpTimerEnd() {
		jumpTimerOn = false;
		if (!firstJumped) {
			jumpTrigger = true;
			secondJumped = false;
			thirdJumped = false;
			isGrounded = false;
			isFalling = false;
		} else if (!secondJumped) {
			jumpTrigger = true;
			isGrounded = false;
			isFalling = false;
		} else if (isTripleJumpable && !thirdJumped) {
			jumpTrigger = true;
			isGrounded = false;
			isFalling = false;
		}
	}

	/// <summary>
	/// 1位無双モードON(継続時間延長)
	/// </summary>
	/// <param name="time">持続時間</param>
	public void StartUnrivalMode(float time) {
		// The speed to restore is saved only on the first start, so stacking starts does not
		// overwrite it with the forced level 9.
		if (!isUnrivalMode) {
			beforeUnrivalSpeed = speedLevel;
		}
		isUnrivalMode = true;
		if (!isDashMode) {
			effect.SetUnrival (true);
		}
		// Leader mode also gives ladder mode for the same time, and forces speed 9. The old speed
		// is restored when it ends; a second start while it is active keeps the saved speed.
		StartLadderMode (time);
		unrivalTimer.TimeExtension (time);
		ChangeSpeed (9);
	}

	/// <summary>
	/// 1位無双モードの更新処理
	/// </summary>
	void UpdateUnrivalMode() {
		if (!isUnrivalMode) {
			return;
		}
		if (isDead) {
			return;
		}
		// During a dash the unrival effect is hidden and the timer is paused; it resumes and shows
		// again after the dash.
		if (isDashMode) {
			if (effect.isActiveUnrival) {
				effect.SetUnrival (false);
			}
			return;
		} else {
			if (!effect.isActiveUnrival) {
				effect.SetUnrival (true);
			}
		}

		if (!unrivalTimer.isActive) {
			// 時間経過で終了
			EndUnrivalMode ();
			return;
		}
		unrivalTimer.Update ();
	}

	public void EndUnrivalMode() {
		if (effect.isActiveUnrival) {
			effect.SetUnrival (false);
		}
		isUnrivalMode = false;
		ChangeSpeed (beforeUnrivalSpeed);
	}

	/// <summary>
	/// The respawn point is stored even if already dead, so a repeated call with a position only
	/// moves where the racer will reappear.
	/// </summary>
	public void StartDeadMode(float time, Vector3? position = null) {
		Vector3 deadPosition = position ?? transform.position;
		deadPosition.y = 7.0f;
		this.deadPosition = deadPosition;
		if (isDead) {
			return;
		}
		isDead = true;
		if (isMyPlayer) {
			scene.sendDead (slot, deadPosition);
		}

		if (barrierHP > 0) {
			barrierHP = 0;
		}
		// While dead, the body passes through Default, Ground and Ladder. SetCloudConfrict sees
		// isDead and also ignores clouds, so the body falls off screen.
		Physics2D.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Default"), isDead);
		Physics2D.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Ground"), isDead);
		Physics2D.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Ladder"), isDead);
		SetCloudConfrict (false);

		reviveTimer.TimeExtension (time);
		//速度を０に
		ChangeSpeed (0);

		if (isMyPlayer && scene.gameModeType == GameData.GameMode.Story) {
			// The death voice depends on where the body is relative to the camera: more than 15
			// below picks one line, otherwise more than 23 to the left picks another.
			if (transform.position.y - cameraTransform.position.y < -15.0f) {
				AudioUtil.PlayVoice ("say_dead_bottom");
			} else if (transform.position.x - cameraTransform.position.x < -23.0f) {
				AudioUtil.PlayVoice ("say_dead_left");
			}
		}
	}

	/// <summary>
	/// 死亡モードの更新処理
	/// </summary>
	void UpdateDeadMode() {
		if (!isDead) {
			return;
		}

		if (!reviveTimer.isActive) {
			EndDeadMode ();
			return;
		}
		reviveTimer.Update ();
	}

	/// <summary>
	/// Revives at the stored point with x speed 18 and restored gravity, and gives 3 s of
	/// invincibility and ladder mode. Collisions with the three layers are restored by passing the
	/// now-false isDead.
	/// </summary>
	void EndDeadMode() {
		GetComponent<Rigidbody2D> ().gravityScale = defaultGravityScale;
		// 落下判定死リスポーン地点の修正
		Vector2 velocity = GetComponent<Rigidbody2D> ().velocity;
		velocity.x = 18.0f;
		GetComponent<Rigidbody2D> ().velocity = velocity;

		transform.position = deadPosition;
		StartInvincibleMode (3.0f);
		StartLadderMode (3.0f);
		reviveTimer.Initialize ();
		isDead = false;
		Physics2D.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Default"), isDead);
		Physics2D.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Ground"), isDead);
		Physics2D.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Ladder"), isDead);
	}

	/// <summary>
	/// 無敵モードON(継続時間延長)
	/// </summary>
	/// <param name="time">持続時間</param>
	public void StartInvincibleMode(float time) {
		// TimeExtension adds to the running duration, so repeated calls stack rather than restart.
		isInvincibleMode = true;
		invincibleModeTimer.TimeExtension (time);
	}

	/// <summary>
	/// 無敵モードの更新処理
	/// </summary>
	void UpdateInvincibleMode() {
		if (!isInvincibleMode) {
			return;
		}

		if (!invincibleModeTimer.isActive) {
			// 時間経過で終了
			EndInvincibleMode ();
			return;
		}

		// Animator layer 1 is weighted in only while invincible and not dashing.
		if (!isDashMode) {
			if (anime.GetLayerWeight (1) != 1.0f) {
				anime.SetLayerWeight (1, 1.0f);
			}
		} else {
			if (anime.GetLayerWeight (1) != 0.0f) {
				anime.SetLayerWeight (1, 0.0f);
			}
		}
		invincibleModeTimer.Update ();
	}

	/// <summary>
	/// 無敵モードを解除する
	/// </summary>
	public void EndInvincibleMode() {
		if (!isInvincibleMode) {
			return;
		}
		anime.SetLayerWeight (1, 0.0f);
		invincibleModeTimer.Initialize ();
		isInvincibleMode = false;
	}

	/// <summary>
	/// 梯子モードON(継続時間延長)
	/// </summary>
	/// <param name="time">持続時間</param>
	public void StartLadderMode(float time) {
		isLadderMode = true;
		ladderModeTimer.TimeExtension (time);
	}

	/// <summary>
	/// 梯子モードの更新処理
	/// </summary>
	void UpdateLadderMode() {
		if (!isLadderMode) {
			return;
		}

		if (!ladderModeTimer.isActive) {
			// 時間経過で終了
			EndLadderMode ();
			return;
		}

		ladderModeTimer.Update ();
	}

	public void EndLadderMode() {
		if (!isLadderMode) {
			return;
		}
		ladderModeTimer.Initialize ();
		isLadderMode = false;
	}

	/// <summary>
	/// Returns the seconds left in ladder mode, or 0 when it is off or has run out.
	/// </summary>
	public float GetLadderTime() {
		if (!isLadderMode) {
			return 0.0f;
		}
		if (ladderModeTimer.isActive) {
			return ladderModeTimer.duration - ladderModeTimer.elapsed;
		} else {
			return 0.0f;
		}
	}

	/// <summary>
	/// バリアモードON
	/// </summary>
	/// <param name="barrierHP">バリアHP</param>
	public void StartBarrierMode(int barrierHP) {
		effect.SetBarrier (true);
		this.barrierHP = barrierHP;
		isBarrierMode = true;
	}

	/// <summary>
	/// Negative amounts are ignored and the total is capped at 3: 2 + 2 gives 3. The barrier effect
	/// is turned on even when the result is 0, and the next UpdateBarrierMode then turns it off.
	/// </summary>
	public void AddBarrier(int addHP) {
		if (addHP < 0)
			return;
		int hp = barrierHP + addHP;
		if (hp > 3)
			hp = 3;
		StartBarrierMode (hp);
	}

	/// <summary>
	/// バリアHP設定
	/// </summary>
	/// <param name="HP">バリアHP</param>
	public void SetBarrier(int HP) {
		// Setting 0 stores no HP without touching the effect; UpdateBarrierMode ends the barrier
		// on the next physics step.
		if (HP < 0)
			return;
		barrierHP = HP;
		if (HP > 0)
			StartBarrierMode (HP);
	}

	/// <summary>
	/// バリアモードの更新処理
	/// </summary>
	void UpdateBarrierMode() {
		// Runs every physics step; EndBarrierMode returns at once when the barrier is already off.
		if (barrierHP <= 0) {
			EndBarrierMode ();
			return;
		}
	}

	public void EndBarrierMode() {
		if (!isBarrierMode) {
			return;
		}

		isBarrierMode = false;
		effect.SetBarrier (false);

	}

	/// <summary>
	/// ダッシュモードON(継続時間延長)
	/// </summary>
	/// <param name="time">持続時間</param>
	void StartDashMode(float time) {
		// Ladder and invincible time are extended by the full dash time on every call. Entering
		// the dash also drops gravity and ground and ladder contact, and stores the start offset
		// from the camera.
		StartLadderMode (time);
		StartInvincibleMode (time);

		if (!isDashMode) {
			isDashMode = true;
			Physics2D.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Ground"), true);
			Physics2D.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Ladder"), true);
			SetCloudConfrict (false);
			GetComponent<Rigidbody2D> ().gravityScale = 0.0f;

			dashAdjustX = transform.position.x - cameraTransform.position.x;
			dashAdjustY = transform.position.y;
            if (scene.gameModeType == GameData.GameMode.Story)
            {
				AudioPlayer.PlaySE ("Rocket");
				AudioPlayer.PlayLoopSE ("Rocket_Loop");
			}
			anime.CrossFade (gameObject.name + "@dash", 1);
		}
		dashModeTimer.TimeExtension (time);
	}

	public void SetStartDashTime(float time) {
		startDashTime = time;
	}

	void UpdateDashMode() {
		if (!isDashMode) {
			return;
		}

		if (!dashModeTimer.isActive) {
			// 時間経過で終了
			EndDashMode ();
			return;
		}
		// Elapsed time sets the phase. In the first second the height moves from the start point
		// toward dashRelativePosition above the camera, then it is held there. normalized ramps
		// 0→1, stays 1, and falls back to 0 over the last second. Example: duration 1.5 has no
		// middle phase; at t = 1.2, normalized is 0.3.
		float normalized = 0.0f;
		float time = dashModeTimer.elapsed;
		float duration = dashModeTimer.duration;
		if (time < 1.0f) {
			normalized = time;
			Vector3 dashDefaultPosition = cameraTransform.position;
			Vector3 from = new Vector3 (dashAdjustX, dashAdjustY, 0.0f);
			Vector3 to = new Vector3 (dashRelativePosition.x, dashDefaultPosition.y + dashRelativePosition.y, 0.0f);
			// Slerp blends the two points as vectors, so their x parts also shape the y used here.
			// Only y is taken; x is left to the velocity.
			Vector3 value = Vector3.Slerp (from, to, normalized);
			Vector3 position = transform.position;
			position.y = value.y;
			// The bob is 3·cos((t + 0.5)π): 0 at t = 0, so the dash starts at the recorded height,
			// and it repeats every 2 s with amplitude 3.
			position.y += 3.0f * Mathf.Cos ((time + 0.5f) * Mathf.PI);
			transform.position = position;
		} else if (time < duration - 1.0f) {
			normalized = 1.0f;
			Vector3 position = transform.position;
			position.y = cameraTransform.position.y + dashRelativePosition.y;
			position.y += 3.0f * Mathf.Cos ((time + 0.5f) * Mathf.PI);
			transform.position = position;
		} else {
			Vector3 position = transform.position;
			position.y = cameraTransform.position.y + dashRelativePosition.y;
			position.y += 3.0f * Mathf.Cos ((time + 0.5f) * Mathf.PI);
			transform.position = position;
			normalized = duration - time;
		}

		// Dash speed scales the base speed by 1 + 3·normalized, up to 4×. With base 10 it gives 25
		// at t = 0.5 and 40 in the middle phase.
		innerVelocityX = innerBaseVelocityX * (1.0f + 3.0f * normalized);
		Vector2 velocity = GetComponent<Rigidbody2D> ().velocity;
		velocity.x = innerVelocityX;
		velocity.y = 0.0f;
		GetComponent<Rigidbody2D> ().velocity = velocity;
		dashModeTimer.Update ();
	}

	public void EndDashMode() {
		if (!isDashMode) {
			return;
		}

		Physics2D.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Ground"), false);
		Physics2D.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Ladder"), false);
		GetComponent<Rigidbody2D> ().gravityScale = defaultGravityScale;

		isDashMode = false;
		innerVelocityX = innerBaseVelocityX;

		// After a dash the first jump counts as used, so only the double (or triple) jump remains.
		firstJumped = true;
		secondJumped = false;
		thirdJumped = false;
		jumpTrigger = false;

		dashModeTimer.Initialize ();

		// The invincibility left from the dash is cleared first, so exactly 2 s of protection
		// follows.
		EndInvincibleMode ();
		StartInvincibleMode (2.0f);
		StartLadderMode (2.0f);

		anime.CrossFade (gameObject.name + "@fall", 1);
		effect.SetRocket (false);
		AudioPlayer.StopLoopSE ();
	}

	public bool CheckItemBoxTimer() {
		return itemBoxTimer.isActive;
	}
	public void SetItemBoxTimer(float time) {
		itemBoxTimer.Initialize ();
		itemBoxTimer.TimeExtension (time);
	}

	/// <summary>
	/// Gives no jump while a trigger is still waiting for FixedUpdate, or when the touch landed on
	/// the item button.
	/// </summary>
	bool InputJump() {
		if (jumpTrigger)
			return false;

		if (touch.isTouchUI) {
			if (touch.recentryHitTag == "ItemButton") {
				return false;
			}
		}

		if (isMyPlayer)
			return touch.isBegin;
		else {
			if (jumpFlag) {
				jumpFlag = false;
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// A spin can only begin on the ground. The local player spins after holding longer than
	/// tapInterval, and each change of state is sent once; remote players follow spinFlag.
	/// </summary>
	bool InputSpin() {
		if (!isSpinning && !isGrounded)
			return false;
		if (isMyPlayer) {
			bool set = (touch.stayTime > tapInterval);
			if (set != spinFlag) {
				spinFlag = set;
				scene.sendSpin (slot, set, 0.0f);
			}
			return set;
		} else {
			return spinFlag;
		}
	}

	/// <summary>
	/// Gliding needs glide ability, air, a used second jump and being alive; otherwise a set
	/// glideFlag is cleared and sent. To start, the local player needs a new touch. Once gliding,
	/// any ongoing touch keeps it going.
	/// </summary>
	bool InputGlide(){
		if (!isGlidable || isGrounded || !secondJumped || isDead) {
			if (isMyPlayer) {
				if (glideFlag) {
					glideFlag = false;
					scene.sendGlide (slot, glideFlag, 0.0f);
				}
			}
			return false;
		}

		if (isMyPlayer && !isGliding) {
			bool set = touch.isBegin;
			if (set != glideFlag) {
				glideFlag = set;
				scene.sendGlide (slot, set, 0.0f);
			}			
			return set;
		} else if (isMyPlayer) {
			return !touch.isNon;
		} else {
			return glideFlag;
		}
	}

	/// <summary>
	/// Later checks override earlier ones, so priority runs: dead, dash, queued jump, spin, spring,
	/// hop, then grounded or falling. A state is played only when it is not already playing, so it
	/// is not restarted every frame.
	/// </summary>
	void UpdateAnimation() {
		string motion = string.Empty;
		if (isGrounded) {
			motion = "@run";
			if (isMyPlayer && runCamera.IsPlayerDelayed ()) {
				motion = "@hurry";
			} else if (isUnrivalMode) {
				motion = "@fever";
			}
		}else if(isFalling) {
			motion = "@fall";
			if (isGliding) {
				motion = "@holdOn";
			}
		}
		if (hopTrigger) motion = "@hop";
		if (springTrigger) motion = "@jump";
		if (isSpinning) motion = "@spin";
		if (jumpTrigger) {
			if (!firstJumped) {
				motion = "@jump";
			} else if (!secondJumped) {
				motion = "@doubleJump";
			} else if (isTripleJumpable && !thirdJumped) {
				motion = "@doubleJump";
			}
		}
		if(isDashMode) {
			motion = "@dash";
		}
		if (isDead) {
			motion = "@dead";
		}

		if (motion != string.Empty) {
			if (!anime.GetCurrentAnimatorStateInfo (0).IsName (string.Format("{0}{1}", gameObject.name, motion))) {
				anime.Play (string.Format ("{0}{1}", gameObject.name, motion));
			}
			if (motion == "@holdOn") {
				effect.SetHoldOn (true);
			} else {
				effect.SetHoldOn (false);
			}
		}

		// Keeps the rolling effect matching whether the animator is currently in the @rolling
		// state.
		if (effect.isActiveRolling) {
			if (!anime.GetCurrentAnimatorStateInfo (0).IsName (string.Format ("{0}@rolling", gameObject.name))) {
				effect.SetRolling (false);
			}
		} else if (anime.GetCurrentAnimatorStateInfo (0).IsName (string.Format ("{0}@rolling", gameObject.name))) {
			effect.SetRolling (true);
		}
	}

	/// <summary>
	/// set = true asks for cloud collisions and set = false asks to pass through. The state changes
	/// only when it differs from the request and the racer is alive. Dead or dashing racers are
	/// instead always made to ignore clouds.
	/// </summary>
	public void SetCloudConfrict(bool set) {
		if (set == isCloudTrigger && !isDead) {
			isCloudTrigger = !set;
			Physics2D.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("PlayerCloud"), isCloudTrigger);
		} else if (isDead || isDashMode) {
			Physics2D.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("PlayerCloud"), true);
		}
	}

	public void SpeedLevelUp() {
		ChangeSpeed (speedLevel + 1);
	}

	/// <summary>
	/// The level is clamped into the scene's speed list. With 10 entries, 12 becomes 9 and −1
	/// becomes 0. Only the local player also changes the ground speed.
	/// </summary>
	public void ChangeSpeed(int level) {
		speedLevel = level;
		if (level < 0)
			speedLevel = 0;
		if (level > scene.speedList.Length - 1)
			speedLevel = scene.speedList.Length - 1;
		velocityX = scene.speedList [speedLevel];
		if (isMyPlayer) {
			ground.ChangeSpeed (speedLevel);
		}
	}

	/// <summary>
	/// Replaced in Awake by the Rigidbody2D's own gravity scale; every restore of gravity uses this
	/// value.
	/// </summary>
	float defaultGravityScale = 7.0f;
	public Transform headCheck { get; private set;}
	public Transform groundCheck { get; private set;}
	public Transform cameraTransform { get; private set;}
	BattleSceneController scene;
	BattleCameraController runCamera;
	TouchController touch;
	public Vector3 defaultPosition = new Vector3 (-16.0f, 0.0f, 0.0f);
	BattleGroundController ground;
	bool isTripleJumpable;

	float dashAdjustX;
	float dashAdjustY;
	/// <summary>
	/// Dash target: x offset from the camera and height above it, both used by UpdateDashMode.
	/// </summary>
	public Vector2 dashRelativePosition = new Vector2(-13.5f, 3.0f);

	bool innerAwaked;
	bool innerStarted;

	float innerGlideDuration;
	/// <summary>
	/// innerVelocityX is the applied run speed (boosted during a dash); innerBaseVelocityX is the
	/// level speed it returns to afterwards.
	/// </summary>
	float innerVelocityX;
	float innerBaseVelocityX;
	public float deadDuration = 1.0f;
	public float firstJumpForce = 27.5f;
	public float secondJumpForce = 23.8f;
	public float thirdJumpForce = 23.8f;
	float hopForce;
	float springForce;
	float startDashTime;

	/// <summary>
	/// Raised in Update or by Hop and consumed in FixedUpdate, which clears it after applying the
	/// velocity.
	/// </summary>
	bool hopTrigger;
	bool jumpTrigger;

	int groundCheckLayer;

	Animator anime;

	public bool isMyPlayer;
	/// <summary>
	/// Player slot 1 to 4; it selects the collision layer, tag colour, start delay and the battle
	/// status entry.
	/// </summary>
	public int slot;

	public PlayerEffectController effect { get; private set; }
	TagController tagSprite;

	public float velocityX {
		get {
			return innerVelocityX;
		}
		// Always updates the base speed; the applied speed only changes outside a dash, and
		// EndDashMode copies the base back.
		set {
			innerBaseVelocityX = value;
			if (!isDashMode) {
				innerVelocityX = value;
			}
		}
	}
	public float baseVelocityX {
		get {
			return innerBaseVelocityX;
		}
		set {
			velocityX = value;
		}
	}
	public float glideDuration {
		get {
			return innerGlideDuration;
		}
		// A positive glide time is what turns gliding on; 0 or less turns it off.
		set {
			innerGlideDuration = value;
			isGlidable = innerGlideDuration > 0.0f;
		}
	}
	int barrierHP;
	public bool isUnrivalMode{ get; private set;}
	public bool springTrigger{ get; private set;}

	/// <summary>
	/// A countdown that is active while elapsed is below duration. TimeExtension adds time, so
	/// calls stack. Update adds Time.deltaTime and resets both values to 0 on the first call after
	/// it runs out.
	/// </summary>
	class ActiveTimer {
		public float elapsed { get; private set; }
		public float duration { get; private set; }
		public bool isActive { get { return elapsed < duration; } }
		public void Initialize() {
			elapsed = 0.0f;
			duration = 0.0f;
		}
		public void TimeExtension(float time) {
			duration += time;
		}
		public void Update() {
			if (elapsed < duration) {
				elapsed += Time.deltaTime;
			} else {
				elapsed = 0.0f;
				duration = 0.0f;
			}
		}
	}
	ActiveTimer itemBoxTimer = new ActiveTimer ();
	ActiveTimer glideTimer = new ActiveTimer ();
	ActiveTimer invincibleModeTimer = new ActiveTimer ();
	ActiveTimer ladderModeTimer = new ActiveTimer ();
	ActiveTimer dashModeTimer = new ActiveTimer ();
	ActiveTimer reviveTimer = new ActiveTimer ();
	ActiveTimer unrivalTimer = new ActiveTimer ();

	bool runStartSet;

	ActiveTimer runStartTimer = new ActiveTimer ();
	ActiveTimer spinTimer = new ActiveTimer ();

	ActiveTimer jumpTimer = new ActiveTimer ();

	bool jumpTimerOn;
	int beforeUnrivalSpeed;
}
