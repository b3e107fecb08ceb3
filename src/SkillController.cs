/*
 * Awards distance scores and starts power-up modes (rocket, magnet, ladder, barrier, giant) during
 * a run, driven by mileage and jump counts. Mileage is the scene's mileage minus the player's dead
 * mileage, both read from the shared RunCommon. Distance scores come from addDistanceDic, which
 * SetAddDistanceDic fills. Distance-triggered modes use the public Meter and Count fields.
 * Jump-triggered modes compare per-mode counters with thresholds from EffectUtil. Each Start
 * method plays a voice and starts the mode on the player.
 */
using System.Collections.Generic;
using UnityEngine;
public class SkillController {

  public enum EffectType
  {
    None = 0,
    Rocket = 1,     // ロケット
    Magnet = 2,     // マグネット
    Ladder = 3,     // ラダー
    Barrier = 4,    // バリア
    Giant = 5,      // 巨大化
    Shadow = 6,      // 影武者
  }

  /// <summary>
  /// スイーツカテゴリのスコアアップ(1 - 9)
  /// </summary>
  public enum SweetsKind
  {
    Confetties = 1,
    Candys = 2,
    Cookies = 3,
    Donuts = 4, 
    Cakes = 5,
    Chocobi = 6,
    CottonCandy = 7,
    Macaron = 8,
    Curry = 9
  }

  // メートル, (加算スコア, 加算済み回数)
  private Dictionary<int, Pair<int, int>> addDistanceDic;

  /// <summary>
  /// Distance interval for each mode. A value of 0 or less disables that mode in
  /// CountUpDistanceSkill.
  /// </summary>
  public int distanceRocketMeter;
  public int distanceMagnetMeter;
  public int distanceLadderMeter;
  public int distanceGiganticMeter;

  /// <summary>
  /// Number of intervals already handled for each mode. It is compared with floor(mileage / meter)
  /// so that each interval triggers at most once.
  /// </summary>
  public int distanceRocketCount;
  public int distanceMagnetCount;
  public int distanceLadderCount;
  public int distanceGiganticCount;

  // 各モードが発動中でなければカウントされる
  public int doubleJumpCount_Rocket = 0;
  /// <summary>
  /// Counts only while both dash mode and this field's own mode are off, and resets to 0 when the
  /// mode fires.
  /// </summary>
  public int doubleJumpCount_Magnet = 0;
  public int doubleJumpCount_Ladder = 0;
  public int doubleJumpCount_Barrier = 0;
  public int doubleJumpCount_Giant = 0;

  public int tripleJumpCount_Rocket = 0;
  public int tripleJumpCount_Magnet = 0;
  public int tripleJumpCount_Ladder = 0;
  public int tripleJumpCount_Barrier = 0;
  public int tripleJumpCount_Giant = 0;

	/// <summary>
	/// Initializes a new instance of the <see cref="SkillController"/> class.
	/// </summary>
	public SkillController(){
    addDistanceDic = new Dictionary<int, Pair<int, int>>();
	}

  /// <summary>
  /// Assigning by key replaces any earlier entry for the same meter, including its handled count.
  /// </summary>
  public void SetAddDistanceDic(int meter, int point, int count = 0)
  {
    addDistanceDic[meter] = Util.MakePair(point, count);
  }  

  // 現在の走行距離に応じたスコアを加算
  public void AddScoreDistance()
  {
    var scene = RunCommon.scene;
    var hero = RunCommon.player;

    // Returns without awarding anything. Counts stay unchanged, so the next call catches up.
    if (Util.AnyNull(scene, hero))
    {
      return;
    }

    float mileage = scene.mileage - hero.GetDeadMileage();

    // Updates are collected here and applied after the loop, because writing to a Dictionary while
    // enumerating it makes the enumerator throw.
    var updateCount = new Dictionary<int, int>();

    foreach (var pair in addDistanceDic)
    {
      var meter = pair.Key;
      var score = pair.Value.first;
      var counta = pair.Value.second;

      // Entries with a score of zero or less are skipped, and their counts never advance.
      if (score > 0)
      {
        // For example, meter 100, stored count 2 and mileage 430 give count 4. Score is awarded
        // for two intervals in this one call and the stored count becomes 4.
        var count = Mathf.FloorToInt(mileage / meter);
        if (count > counta)
        {
          // The label is built from the meter, for example "Distance100m". Meters other than 10,
          // 100, 500 and 1000 produce names that ScoreCalculator's string overload has no case
          // for.
          scene.AddScore(score * (count - counta), string.Format("Distance{0}m", meter));
          updateCount[meter] = count;
        }
      }
    }

    foreach (var updateCountPair in updateCount)
    {
      var pair = addDistanceDic[updateCountPair.Key];
      // The entry is read, its handled count is changed, and the entry is stored back under the
      // same key.
      pair.second = updateCountPair.Value;

      addDistanceDic[updateCountPair.Key] = pair;
    }
  }

  /// <summary>
  /// 指定メートルをあげるスキルをそれぞれカウント
  /// </summary>
  public void CountUpDistanceSkill()
  {
    if (Util.AnyNull(RunCommon.scene, RunCommon.player))
    {
      return;
    }

    float mileage = RunCommon.scene.mileage - RunCommon.player.GetDeadMileage();

    // ロケット
    if (distanceRocketMeter > 0)
    {
      var count = Mathf.FloorToInt(mileage / distanceRocketMeter);

      // If several intervals pass in one call, the mode starts only once and the stored count
      // skips the rest. For example, stored 1 and now 3 start one rocket and store 3.
      if (count > distanceRocketCount)
      {
        StartRocket();
        distanceRocketCount = count;
      }
    }

    // マグネット
    if (distanceMagnetMeter > 0)
    {
      var count = Mathf.FloorToInt(mileage / distanceMagnetMeter);

      if (count > distanceMagnetCount)
      {
        StartMagnet();
        distanceMagnetCount = count;
      }
    }

    // ラダー
    if (distanceLadderMeter > 0)
    {
      var count = Mathf.FloorToInt(mileage / distanceLadderMeter);

      if (count > distanceLadderCount)
      {
        StartLadder();
        distanceLadderCount = count;
      }
    }

    // ギガント
    if (distanceGiganticMeter > 0)
    {
      var count = Mathf.FloorToInt(mileage / distanceGiganticMeter);

      if (count > distanceGiganticCount)
      {
        StartGiant();
        distanceGiganticCount = count;
      }
    }
  }

  // ダブルジャンプの回数に応じて発動するスキルをカウントアップ
  public void CountUpDoubleJumpSkill()
  {
    var hero = RunCommon.player;

    if (hero == null)
    {
      return;
    }

    // 各モードが発動中でなければカウントされる
    if (!hero.isDashMode)
    {
      // Nothing is counted during dash mode. Rocket counts whenever dash is off; each other mode
      // also needs its own mode to be off.
      doubleJumpCount_Rocket++;

      if (!hero.isMagnetMode)
      {
        doubleJumpCount_Magnet++;
      }

      if (!hero.isLadderMode)
      {
        doubleJumpCount_Ladder++;
      }

      if (!hero.isBarrierMode)
      {
        doubleJumpCount_Barrier++;
      }

      if (!hero.isGiganticMode)
      {
        doubleJumpCount_Giant++;
      }
    }

    // ロケット
    if (EffectUtil.IsEnable(EffectBase.Type.DoubleJump_Rocket))
    {
      // The threshold is GetMinValue floored. A counter at or above it resets to 0 and starts the
      // mode, so a threshold of 3 fires on every third counted jump, and a threshold of 0 or less
      // fires on every call while the effect is enabled.
      int counter = Mathf.FloorToInt(EffectUtil.GetMinValue(EffectBase.Type.DoubleJump_Rocket));
      if (doubleJumpCount_Rocket >= counter)
      {
        doubleJumpCount_Rocket = 0;
        StartRocket();
      }
    }

    // マグネット
    if (EffectUtil.IsEnable(EffectBase.Type.DoubleJump_Magnet))
    {
      int counter = Mathf.FloorToInt(EffectUtil.GetMinValue(EffectBase.Type.DoubleJump_Magnet));
      if (doubleJumpCount_Magnet >= counter)
      {
        doubleJumpCount_Magnet = 0;
        StartMagnet();
      }
    }

    // ラダー
    if (EffectUtil.IsEnable(EffectBase.Type.DoubleJump_Ladder))
    {
      int counter = Mathf.FloorToInt(EffectUtil.GetMinValue(EffectBase.Type.DoubleJump_Ladder));
      if (doubleJumpCount_Ladder >= counter)
      {
        doubleJumpCount_Ladder = 0;
        StartLadder();
      }
    }

    // バリア
    if (EffectUtil.IsEnable(EffectBase.Type.DoubleJump_Barrier))
    {
      int counter = Mathf.FloorToInt(EffectUtil.GetMinValue(EffectBase.Type.DoubleJump_Barrier));
      if (doubleJumpCount_Barrier >= counter)
      {
        doubleJumpCount_Barrier = 0;
        StartBarrier();
      }
    }

    // ギガント
    if (EffectUtil.IsEnable(EffectBase.Type.DoubleJump_Giant))
    {
      int counter = Mathf.FloorToInt(EffectUtil.GetMinValue(EffectBase.Type.DoubleJump_Giant));
      if (doubleJumpCount_Giant >= counter)
      {
        doubleJumpCount_Giant = 0;
        StartGiant();
      }
    }
  }

  // トリプルジャンプの回数に応じて発動するスキルをカウントアップ
  public void CountUpTripleJumpSkill()
  {
    var hero = RunCommon.player;

    if (hero == null)
    {
      return;
    }

    // 各モードが発動中でなければカウントされる
    if (!hero.isDashMode)
    {
      tripleJumpCount_Rocket++;

      if (!hero.isMagnetMode)
      {
        tripleJumpCount_Magnet++;
      }

      if (!hero.isLadderMode)
      {
        tripleJumpCount_Ladder++;
      }

      if (!hero.isBarrierMode)
      {
        tripleJumpCount_Barrier++;
      }

      if (!hero.isGiganticMode)
      {
        tripleJumpCount_Giant++;
      }
    }

    // ロケット
    if (EffectUtil.IsEnable(EffectBase.Type.TripleJump_Rocket))
    {
      // Same threshold and reset rule as the double-jump checks, but with separate counters.
      int counter = Mathf.FloorToInt(EffectUtil.GetMinValue(EffectBase.Type.TripleJump_Rocket));
      if (tripleJumpCount_Rocket >= counter)
      {
        tripleJumpCount_Rocket = 0;
        StartRocket();
      }
    }

    // マグネット
    if (EffectUtil.IsEnable(EffectBase.Type.TripleJump_Magnet))
    {
      int counter = Mathf.FloorToInt(EffectUtil.GetMinValue(EffectBase.Type.TripleJump_Magnet));
      if (tripleJumpCount_Magnet >= counter)
      {
        tripleJumpCount_Magnet = 0;
        StartMagnet();
      }
    }

    // ラダー
    if (EffectUtil.IsEnable(EffectBase.Type.TripleJump_Ladder))
    {
      int counter = Mathf.FloorToInt(EffectUtil.GetMinValue(EffectBase.Type.TripleJump_Ladder));
      if (tripleJumpCount_Ladder >= counter)
      {
        tripleJumpCount_Ladder = 0;
        StartLadder();
      }
    }

    // バリア
    if (EffectUtil.IsEnable(EffectBase.Type.TripleJump_Barrier))
    {
      int counter = Mathf.FloorToInt(EffectUtil.GetMinValue(EffectBase.Type.TripleJump_Barrier));
      if (tripleJumpCount_Barrier >= counter)
      {
        tripleJumpCount_Barrier = 0;
        StartBarrier();
      }
    }

    // ギガント
    if (EffectUtil.IsEnable(EffectBase.Type.TripleJump_Giant))
    {
      int counter = Mathf.FloorToInt(EffectUtil.GetMinValue(EffectBase.Type.TripleJump_Giant));
      if (tripleJumpCount_Giant >= counter)
      {
        tripleJumpCount_Giant = 0;
        StartGiant();
      }
    }
  }

	/// <summary>
	/// プレイヤーを加速させる
	/// </summary>
	void StartRocket() {
  // Reads the RunCommon player and scene directly, with no null check in this method.
  PlayerController playerController_ = RunCommon.player;
  RunSceneController runSceneController_ = RunCommon.scene;
  if (!playerController_.isLastSpurtMode)
  {
    AudioUtil.PlaySingleVoice("say_rocket");
  }
  // A first-rocket rate above 1 lengthens only this dash: dashDuration 5 with rate 1.5 gives 7.5.
  // Resetting the rate to 1 afterwards makes every later rocket use the plain duration.
  if (playerController_.firstRocketTimeRate > 1f)
  {
    playerController_.StartDashMode(RunParameter.instance.dashDuration * playerController_.firstRocketTimeRate);

    // 初回ダッシュスキル効果を無効へ
    if (EffectUtil.IsEnableAdultSkill(EffectBase.Type.FirstDashUp))
    {
      playerController_.AdultFirstRocketTimeRateOff();
    }

    playerController_.firstRocketTimeRate = 1f;
  }
  else
  {
    playerController_.StartDashMode(RunParameter.instance.dashDuration);
  }
  runSceneController_.CountUpObject("ItemDash");
}

/// <summary>
/// スイーツを引き寄せるモードの開始処理
/// </summary>
void StartMagnet() {
  AudioUtil.PlaySingleVoice("say_magnet");
  RunCommon.player.StartMagnetMode(RunParameter.instance.magnetDuration);
  RunCommon.scene.CountUpObject("ItemMagnet");
}

/// <summary>
/// 空中にラダーへ乗っているように、空中静止させるモードの開始処理
/// </summary>
void StartLadder() {
  // The same delay is passed to both the voice and the ladder mode start, so they begin together.
  var delay = 0.5f; // ラダーのリソースのふわふわが終わる長さ

  AudioUtil.PlayDelayedVoice("say_ladder", delay);
  RunCommon.player.StartLadderMode(RunParameter.instance.ladderDuration, delay);
  RunCommon.scene.CountUpObject("ItemLadder");
}

/// <summary>
/// ダメージ耐性モードの開始処理
/// </summary>
void StartBarrier() {
  AudioUtil.PlaySingleVoice("say_barrier");
  RunCommon.player.StartBarrierMode(1);
}

/// <summary>
/// プレイヤーを巨大化させるモードの開始処理
/// </summary>
void StartGiant() {
  AudioUtil.PlaySingleVoice("say_big");
  RunCommon.player.StartGiganticMode(RunParameter.instance.giantDuration);
  RunCommon.scene.CountUpObject("ItemGiant");
}
}
