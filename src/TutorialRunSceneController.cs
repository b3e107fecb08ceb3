/*
 * Tutorial variant of the run scene that overrides RunSceneController state handlers to walk a
 * fixed chain: CheckPlayable, StartLoadingView, InitializeReference, ApplyGameSettings,
 * InitializeArea, InitializeStage, InitializeRunMode, then RunMode. Each Update handler calls
 * stateMachine.SetState once its step is done, and progressRatio carries loading progress from
 * step to step, choosing which sub-step runs. The tutorial hides the score, mileage, speed and
 * icon UI, and uses the fixed player type 1000.
 */
using UnityEngine;
using System.Linq;

public class TutorialRunSceneController : RunSceneController {

	/// <summary>
	/// These icon objects were cached during InitializeReference, which runs before
	/// ApplyGameSettings.
	/// </summary>
	protected override void ApplyGameSettingsEnter ()
	{
		var iconStartDash = RefCache.Get<GameObject>("StartDashIconObject");
		iconStartDash.SetActive(false);
		var iconBarrier = RefCache.Get<GameObject>("BarrierIconObject");
		iconBarrier.SetActive(false);
	}

	/// <summary>
	/// Completes in a single call, ending with the switch to InitializeArea.
	/// </summary>
	protected override void ApplyGameSettingsUpdate()
	{
		ProgressBarUpdate();

        // Each board is hidden only if found by name, so a missing one is skipped.
        var mlb = GameObject.Find("MileageBoard");
        if (mlb) mlb.SetActive(false);
        var score = GameObject.Find("ScoreBoard");
        if (score) score.SetActive(false);
        var speedGauge = GameObject.Find("SpeedGauge");
        if(speedGauge) speedGauge.SetActive(false);

		var rp = RunParameter.instance;

		var initParams = new RunParameter.InitizalizeParameters();
		initParams.spinningScoreRate = defaultSpinningScoreRate;
		// Every parameter uses the class default except fireDuration, which is fixed here.
		initParams.fireDuration = 86400;
		initParams.firePointNorma = defaultFirePointNorma;
		initParams.dashDuration = defaultDashDuration;
		initParams.ladderDuration = defaultLadderDuration;
		initParams.magnetDuration = defaultMagnetDuration;
		initParams.barrierHP = defaultBarrierHP;
		initParams.reviveHP = defaultReviveHP;
		
		rp.Initialize(initParams);
		rp.SetTutorial();
		
		// Example: a defaultFirePointNorma of 100.0 gives a firePoint of 53.
		firePoint = Mathf.FloorToInt(defaultFirePointNorma) - 47;
		
		stateMachine.SetState(State.InitializeArea);
	}

	protected override void CheckPlayableEnter()
	{
		// Collecting again after finalizers run also reclaims objects released by those
		// finalizers.
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();

		// Adds tutorial atlas settings before the loading view starts.
		gameObject.AddComponent<TutorialAtlasSettings>();
		stateMachine.SetState(State.StartLoadingView);
	}

    protected override void FireToRunExit() {
        RunCommon.camera.fade.FadeOut();
    }

    /// <summary>
    /// Runs one branch per frame: the first call finds AreaSettings, the next sets area 1 and the
    /// fire area (progress 8), then it waits for ChangeBG (progress 9), then moves on.
    /// </summary>
    protected override void InitializeAreaUpdate() {
        ProgressBarUpdate();

        if (!areaSettings) {
            GameObject obj = GameObject.Find("AreaSettings");
            areaSettings = obj.GetComponent<AreaSettings>();
        } else if (progressRatio < 7) {
            areaSettings.SetAreaNo(1);
			areaSettings.SetFireAreaNo();
            progressRatio = 8;
        } else if (progressRatio < 9) {
			// Returns without advancing until ChangeBG reports true, so this branch repeats on
			// later frames.
			if(areaSettings.ChangeBG() == false) return;
            progressRatio = 9;
        } else {
            stateMachine.SetState(State.InitializeStage);
        }
    }

    protected override void InitializeReferenceEnter () {
    }

    /// <summary>
    /// Resolves one missing RefCache entry per frame and returns. A failed lookup leaves its key
    /// unset, so the same step retries next frame and the state does not advance.
    /// </summary>
    protected override void InitializeReferenceUpdate() {
		ProgressBarUpdate();

        // Pool
        if (!RefCache.Contains("PoolContainer")) {
            RefCache.Set("PoolContainer", Instantiate(poolContainerPrefabs));
            return;
        }

        // RunSceneController
        if (!RefCache.Contains("RunSceneController")) {
            RefCache.Set("RunSceneController", GetComponent<RunSceneController>());
            return;
        }

        // PlayerController
        if (!RefCache.Contains("PlayerController")) {
			// The tutorial always creates player type 1000 unless a Player-tagged object already
			// exists.
			var type = 1000;
			
            var factory = GetComponent<PlayerFactory>();

            var playerObject = GameObject.FindWithTag("Player");
            if (playerObject == null) {
                playerObject = factory.Create(type);
                if (playerObject == null) {
                    return;
                }
            }

            var playerController = playerObject.GetComponent<PlayerController>();

            RefCache.Set("PlayerController", playerController);
            return;
        }

        // GroundController
        if (!RefCache.Contains("GroundController")) {
            var groundObject = GameObject.FindWithTag("GroundGenerator");
            if (groundObject == null) {
                groundObject = Instantiate(groundGeneratorPrefabs);
                if (groundObject == null) {
                    return;
                }
            }

            var groundController = groundObject.GetComponent<GroundController>();
            if (groundController == null) {
                return;
            }

            // Reached only after the PlayerController entry is cached, because each earlier step
            // returns until its key exists.
            groundController.playerTransform = RunCommon.player.transform;

            RefCache.Set("GroundController", groundController);
            return;
        }

        GameObject runUICameraObject = null;

        // RunUICameraObject
        if (!RefCache.Contains("RunUICameraObject")) {
            runUICameraObject = GameObject.Find("RunUICamera");
            if (runUICameraObject == null) {
                return;
            }
            RefCache.Set("RunUICameraObject", runUICameraObject);
            return;
        }

        // Child lookups below start from the cached RunUICamera object.
        runUICameraObject = RefCache.Get<GameObject>("RunUICameraObject");

		// MileageRenderer
		if (!RefCache.Contains("MileageRenderer")) {
            var t = runUICameraObject.transform.Find("MileageBoard/MileageRenderer");
            if (t == null) {
                return;
            }
			mileageRenderer = t.GetComponent<SpriteText>();
			RefCache.Set("MileageRenderer", mileageRenderer);
			return;
		}

		// ScoreRenderer
		if (!RefCache.Contains("ScoreRenderer")) {
            var t = runUICameraObject.transform.Find("ScoreBoard/ScoreRenderer");
            if (t == null) {
                return;
            }
			scoreRenderer = t.GetComponent<SpriteText>();
			RefCache.Set("ScoreRenderer", scoreRenderer);
			return;
		}

		// FireGaugeController
		if (!RefCache.Contains("FireGaugeController")) {
            var t = runUICameraObject.transform.Find("FireGauge");
            if (t == null) {
                return;
            }
			fireGaugeController = t.GetComponent<GaugeController>();
			RefCache.Set("FireGaugeController", fireGaugeController);
			return;
		}

		// MissionGaugeController
		if (!RefCache.Contains("MissionGaugeController")) {
            var t = runUICameraObject.transform.Find("MissionGauge");
            if (t == null) {
                return;
            }
			missionGaugeController = t.GetComponent<GaugeController>();
			RefCache.Set("MissionGaugeController", missionGaugeController);
			return;
		}

		// StartDashIconObject
		if (!RefCache.Contains("StartDashIconObject")) {
            var t = runUICameraObject.transform.Find("StartDashIcon");
            if (t == null) {
                return;
            }
			RefCache.Set("StartDashIconObject", t.gameObject);
            return;
		}
		
		// BarrierIconObject
		if (!RefCache.Contains("BarrierIconObject")) {
            var t = runUICameraObject.transform.Find("BarrierIcon");
            if (t == null) {
                return;
            }
			RefCache.Set("BarrierIconObject", t.gameObject);
			return;
		}
		
		// PauseButtonController
		if (!RefCache.Contains("PauseButtonController")) {
			var pauseButtonController = GameObject.Find("PauseButton").GetComponent<PauseButtonController>();
			RefCache.Set("PauseButtonController", pauseButtonController);
			return;
		}
		
		// CameraController
		if (!RefCache.Contains("CameraController")) {
			var mainCamera = GameObject.FindWithTag("SubCamera");
			var cameraController = mainCamera.GetComponent<CameraController>();
			RefCache.Set("CameraController", cameraController);
			return;
		}

        // TouchController
		if (!RefCache.Contains("TouchController")) {
            // An existing TouchController-tagged object is reused; otherwise the prefab is
            // instantiated. The entry is set here immediately, even though TouchController.Start
            // also registers itself.
            var prefabsTouchController = GameObject.FindWithTag("TouchController");
            if (prefabsTouchController == null) {
                prefabsTouchController = Instantiate(touchControllerPrefabs);
                if (prefabsTouchController == null) {
                    return;
                }
            }

            var touchController = prefabsTouchController.GetComponent<TouchController>();
			RefCache.Set("TouchController", touchController);
			return;
		}

		// Reached only when every key above exists.
		stateMachine.SetState(State.ApplyGameSettings);
	}

	protected override void InitializeRunModeUpdate()
	{
        ProgressBarUpdate();

        // Three steps on separate frames: first ground group (96), then mission gauge (100), then
        // a wait until progressDisplay reaches 100.
        if (progressRatio < 96) {
            RunCommon.ground.SetFirstGroup();
            progressRatio = 96;
        } else if (progressRatio < 97) {
            InitializeMissionGauge();
            progressRatio = 100;
        } else if (progressDisplay == 100) {
			var t = RunCommon.player.transform.position;
			t.y = 1f;
			RunCommon.player.transform.position = t;
			
            stateMachine.SetState(State.RunMode);
        }
    }

    protected override void InitializeStageUpdate() {
		ProgressBarUpdate();

        // PreLoad's rate maps onto 9 to 93; for example, 0.5 gives 9 + 42 = 51. A rate of 1 or
        // more jumps to 95, and the next frame moves on.
        if (progressRatio < 95) {
            float rate = RunCommon.ground.PreLoad();
			if (rate < 1.0f) {
				progressRatio = 9 + Mathf.FloorToInt(85 * rate);
			} else {
				progressRatio = 95;
			}
        } else {
            stateMachine.SetState(State.InitializeRunMode);
        }
    }

	protected override void RunModeEnter() {
		if (!initialized) {
			AudioPlayer.PlayBGM("Tutorial");
			sweetsCount = 0;

			// The disk-cache coroutine starts only when MenuAccession is missing or stored as
			// false.
			if(!GameData.userData.additionalStore.ContainsKey(Api.AdditionalStoreKey.MenuAccession) || bool.Parse(GameData.userData.additionalStore[Api.AdditionalStoreKey.MenuAccession].ToString()) == false) {
				StartCoroutine("AssetBundleDiskCache");
			}
		}
		// Runs on every entry, matching the player's speed to the ground's.
		RunCommon.player.velocityX = RunCommon.ground.velocityX;
		initialized = true;
	}

    protected override void RunToFireExit() {
        RunCommon.camera.fade.FadeOut();

		// Picks a voice by frame parity: odd frame counts play say_fire_a and even ones play
		// say_fire_b.
		if(Time.frameCount % 2 == 1){
			AudioUtil.PlaySingleVoice("say_fire_a");
		} else {
			AudioUtil.PlaySingleVoice("say_fire_b");
		}
    }

	/// <summary>
	/// Registers the UI references, starts fetching tips once, and moves on only when the Loading
	/// component reports its connection finished.
	/// </summary>
	protected override void StartLoadingViewUpdate() {
        if (!RefCache.Contains("UI Root")) {
            RefCache.Set("UI Root", rootUI);
        }
        if (!RefCache.Contains("LoadingUI")) {
            RefCache.Set("LoadingUI", loadingUI);
        }
        if (!RefCache.Contains("Loading")) {
            var loading = loadingUI.GetComponent<Loading>();
            RefCache.Set("Loading", loading);
        }
        
		var l = RefCache.Get<Loading>("Loading");
		if (!l) {
			return;
		}

		if (!l.connectionStarted) {
			l.StartGetTips();
		}

		if (l.connectionFinished) {
			stateMachine.SetState(State.InitializeReference);
		}
	}

	/// <summary>
	/// The sound-effect volume of 0.3 set here is put back to 1.0 by the end-of-tutorial trigger
	/// before it leaves the scene.
	/// </summary>
	public override void Start() {
		base.Start();
		
		stateMachine.SetState(State.CheckPlayable);

        Application.targetFrameRate = 60;
		
		tutorialFlag = true;

		AudioPlayer.volumeSE = 0.3f;
    }

	/// <summary>
	/// Drives only the state machine and back-key handling, without calling base.Update.
	/// </summary>
	public override void Update() {
		stateMachine.Update();
		UpdateBackKeyState();
	}

	/// <summary>
	/// Stops, by the same name, the coroutine started in RunModeEnter.
	/// </summary>
	public override void OnDisable() {
		StopCoroutine("AssetBundleDiskCache");
		base.OnDisable();
	}
}
