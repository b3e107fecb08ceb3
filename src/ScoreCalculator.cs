/*
 * Turns base point values into final scores for enemies, sweets and named events such as distance
 * markers and jumps. Rates are fixed-point in units of 1/10000, where 10000 means 1x. Each
 * CalculationScore overload builds a rate from 10000 plus effect values summed from the static
 * EffectUtil, multiplies basePoint by it and divides by 10000 with integer truncation. Some
 * overloads then add flat per-type bonuses. While spinning, placement sweets and the sweets set
 * bonus start from the spin multiplier instead of 10000. EffectUtil state is static and shared,
 * and it is seeded by the first constructor that finds it uninitialized.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スコアを計算するクラス
/// </summary>
public class ScoreCalculator {

  /// <summary>
  /// Stores the spin multiplier and seeds the static EffectUtil tables. Because of the
  /// isInitialized guard, only the first instance's dictionaries are used, and later instances'
  /// dictionaries are ignored while EffectUtil stays initialized.
  /// </summary>
  public ScoreCalculator(float defaultSpinningScoreRate, Dictionary<EffectBase.Type, float> skillEffect, Dictionary<EffectBase.Type, AdultSkillPair> adultSkillEffect)
  {
    this.defaultSpinningScoreRate = defaultSpinningScoreRate;

    if (!EffectUtil.isInitialized)
    {
      EffectUtil.Initialize(skillEffect, adultSkillEffect);
    }
  }

  /// <summary>
  /// 回転時のスコア倍率（エフェクト込み）
  /// </summary>
  public float spinningScoreRate
  {
    // Recomputed on every read, so a change to ScoreUpPlus_Spin takes effect immediately. The
    // effect value is in 1/10000 units and is added to a plain multiplier: a default of 1.0 with
    // an effect of 2500 gives 1.25.
    get
    {
      var value = defaultSpinningScoreRate;

      if (EffectUtil.IsEnable(EffectBase.Type.ScoreUpPlus_Spin))
      {
        value += EffectUtil.GetValue(EffectBase.Type.ScoreUpPlus_Spin) / 10000.0f;
      }

      return value;
    }
  }

  /// <summary>
  /// 回転時の倍率 1 = 1倍 to 100%
  /// </summary>
  private float defaultSpinningScoreRate
  {
    // This is a plain multiplier, not permyriad. Callers multiply it by 10000 and floor the result
    // to get a rate.
    get; set;
  }

  /// <summary>
  /// デフォルトのスコアレートを設定
  /// </summary>
  /// <param name="defaultSpinningScoreRate"></param>
  public void SetDefaultSpinningScoreRate (float defaultSpinningScoreRate)
  {
    // Affects every later spinning score, because spinningScoreRate reads this value fresh each
    // time.
    this.defaultSpinningScoreRate = defaultSpinningScoreRate;
  }

  /// <summary>
  /// 敵のスコア計算
  /// </summary>
  /// <param name="basePoint"></param>
  /// <param name="enemyType"></param>
  /// <returns></returns>
  public long CalculationScore (long basePoint, RunSetting.Enemy enemyType, bool isShadowing)
  {
    // スコア算出
    var score = basePoint * ScoreRatePermyriad(enemyType, isShadowing) / 10000L;

    // Flat bonuses are added after the multiplication, so rate effects never scale them. For
    // example, basePoint 200 at rate 11000 with AddScore_Pimento 30 on a NormalEnemy gives 200 *
    // 11000 / 10000 = 220, plus 30 = 250. No enemy type appears in more than one block.
    if (EffectUtil.IsEnable(EffectBase.Type.AddScore_Pimento) &&
        (enemyType == RunSetting.Enemy.FlyingEnemy ||
        enemyType == RunSetting.Enemy.NormalEnemy ||
        enemyType == RunSetting.Enemy.FlyingRedEnemy ||
        enemyType == RunSetting.Enemy.RedEnemy ||
        enemyType == RunSetting.Enemy.FlyingYellowEnemy ||
        enemyType == RunSetting.Enemy.YellowEnemy))
    {
      // The cast truncates the float effect value toward zero, so any fractional part is dropped.
      score += (long)(EffectUtil.GetValue(EffectBase.Type.AddScore_Pimento));
    }

    if (EffectUtil.IsEnable(EffectBase.Type.AddScore_Soldier) &&
        (enemyType == RunSetting.Enemy.DogSoldier))
    {
      score += (long)(EffectUtil.GetValue(EffectBase.Type.AddScore_Soldier));
    }

    if (EffectUtil.IsEnable(EffectBase.Type.AddScore_Nursepaddy) &&
        (enemyType == RunSetting.Enemy.Nursepaddy))
    {
      score += (long)(EffectUtil.GetValue(EffectBase.Type.AddScore_Nursepaddy));
    }

    if (EffectUtil.IsEnable(EffectBase.Type.AddScore_Cactus) &&
        (enemyType == RunSetting.Enemy.NormalCactus ||
        enemyType == RunSetting.Enemy.TallCactus))
    {
      score += (long)(EffectUtil.GetValue(EffectBase.Type.AddScore_Cactus));
    }

    if (EffectUtil.IsEnable(EffectBase.Type.AddScore_Carrot) &&
        enemyType == RunSetting.Enemy.TallEnemy)
    {
      score += (long)(EffectUtil.GetValue(EffectBase.Type.AddScore_Carrot));
    }

    if (EffectUtil.IsEnable(EffectBase.Type.AddScore_Broccoli) &&
        (enemyType == RunSetting.Enemy.Broccoli))
    {
      score += (long)(EffectUtil.GetValue(EffectBase.Type.AddScore_Broccoli));
    }

    if (EffectUtil.IsEnable(EffectBase.Type.AddScore_Tomato) &&
        (enemyType == RunSetting.Enemy.NormalTomato ||
        enemyType == RunSetting.Enemy.BigTomato))
    {
      score += (long)(EffectUtil.GetValue(EffectBase.Type.AddScore_Tomato));
    }

    if (EffectUtil.IsEnable(EffectBase.Type.AddScore_Eggplant) &&
        (enemyType == RunSetting.Enemy.Eggplant))
    {
      score += (long)(EffectUtil.GetValue(EffectBase.Type.AddScore_Eggplant));
    }
    
    if (EffectUtil.IsEnable(EffectBase.Type.AddScore_Pumpkin) &&
        (enemyType == RunSetting.Enemy.Pumpkin))
    {
      score += (long)(EffectUtil.GetValue(EffectBase.Type.AddScore_Pumpkin));
    }

    return score;
  }

  /// <summary>
  /// スイーツのスコア計算
  /// </summary>
  /// <param name="basePoint"></param>
  /// <param name="sweetsType"></param>
  /// <param name="isSpinning"></param>
  /// <param name="isShadowing"></param>
  /// <returns></returns>
  public long CalculationScore (long basePoint, SweetsBase.SweetsType sweetsType, bool isSpinning, bool isShadowing)
  {
    // Uses the same permyriad scheme as the enemy overload. Here the rate may start from the spin
    // multiplier and also adds per-kind and group bonuses, which are built in the sweets
    // ScoreRatePermyriad.
    var score = basePoint * ScoreRatePermyriad(sweetsType, isSpinning, isShadowing) / 10000L;

    // Grilled gets two bonuses. ScoreUp_Grilled raises its rate through AddScoreGrilled and scales
    // the base, while AddScore_Grilled adds a fixed amount after scaling.
    if (EffectUtil.IsEnable(EffectBase.Type.AddScore_Grilled) &&
        sweetsType == SweetsBase.SweetsType.Grilled)
    {
      score += (long)(EffectUtil.GetValue(EffectBase.Type.AddScore_Grilled));
    }

    return score;
  }

  /// <summary>
  /// 距離やジャンプなど名前で処理するものの計算
  /// </summary>
  /// <param name="basePoint"></param>
  /// <param name="objectName"></param>
  /// <param name="isSpinning"></param>
  /// <param name="isShadowing"></param>
  /// <returns></returns>
  public long CalculationScore (long basePoint, string objectName, bool isSpinning, bool isShadowing)
  {
    // Starts at 1x. Only the SweetsSetBonus case changes it, so the distance and jump cases return
    // basePoint itself.
    var rate = 10000L;

    switch (objectName)
    {
      case "SweetsSetBonus":
        // Mirrors the spin logic of the sweets rate: when spinning, the set bonus rate starts from
        // the spin multiplier instead of 1x.
        if (isSpinning)
        {
          float spinEffect = 0;

          if (isShadowing && EffectUtil.IsEnable(EffectBase.Type.ScoreUp_Spin_Shadow))
          {
            // The shadow spin effect is added to the multiplier, not to the permyriad rate, so it
            // is scaled by 10000 together with the multiplier below.
            spinEffect += EffectUtil.GetValue(EffectBase.Type.ScoreUp_Spin_Shadow, 10000f);
          }

          // The float product is floored to a whole permyriad: a multiplier of 1.5 gives 15000.
          rate = (long) Mathf.Floor(rate * (spinningScoreRate + spinEffect)); // 小数点切り捨て
        }

        // The general sweets bonus and the set bonus both apply here, added after spin scaling so
        // the multiplier does not scale them. For example, multiplier 2.0, ScoreUp_Sweets 1000 and
        // ScoreUp_Perfect 500 give 20000 + 1000 + 500 = 21500, so basePoint 100 yields 215.
        rate += AddScoreSweets(isShadowing);
        rate += AddScoreSweetsSetBonus(isShadowing);
        return basePoint * rate / 10000L;

      case "Distance10m":
      case "Distance100m":
      case "Distance500m":
      case "Distance1000m":
        return basePoint * rate / 10000L;

      case "Jump":
      case "DoubleJump":
        return basePoint * rate / 10000L;

      // Any other name gets no rate applied and returns the base value as given.
      default:
        return basePoint;
    }
  }

  /// <summary>
  /// 配置されるスイーツかどうか
  /// </summary>
  public bool IsPlacementSweets(SweetsBase.SweetsType sweetsType)
  {
    // These are the types that receive the spin multiplier in the sweets ScoreRatePermyriad. Gems,
    // Grilled, curry, medals, Heart and all other types return false.
    switch (sweetsType)
    {
      case SweetsBase.SweetsType.DropSweetsLv1:
      case SweetsBase.SweetsType.DropSweetsLv2:
      case SweetsBase.SweetsType.DropSweetsLv3:
      case SweetsBase.SweetsType.DropSweetsLv4:

      case SweetsBase.SweetsType.SweetsALv1:
      case SweetsBase.SweetsType.SweetsALv2:
      case SweetsBase.SweetsType.SweetsALv3:

      case SweetsBase.SweetsType.SweetsBLv1:
      case SweetsBase.SweetsType.SweetsBLv2:
      case SweetsBase.SweetsType.SweetsBLv3:
      case SweetsBase.SweetsType.SweetsC:

      case SweetsBase.SweetsType.SweetsDLv1:
      case SweetsBase.SweetsType.SweetsDLv2:

      case SweetsBase.SweetsType.SweetsELv1:
      case SweetsBase.SweetsType.SweetsELv2:
      case SweetsBase.SweetsType.SweetsF:

      case SweetsBase.SweetsType.SweetsGLv1:
      case SweetsBase.SweetsType.SweetsGLv2:
      case SweetsBase.SweetsType.SweetsGLv3:

      case SweetsBase.SweetsType.SweetsHLv1:
      case SweetsBase.SweetsType.SweetsHLv2:

      case SweetsBase.SweetsType.MagnetSweets:

        return true;
    }

    return false;
  }

  /// <summary>
  /// 敵のスコアレート
  /// </summary>
  private long ScoreRatePermyriad (RunSetting.Enemy enemyType, bool isShadowing)
  {
    // The enemy rate ignores enemyType, so every enemy gets the same summed bonus. Per-type extras
    // come only from the flat additions in CalculationScore.
    var scoreRate = 10000L; // (1.0 * 10000) = 1倍

    scoreRate += AddScoreEnemy(isShadowing);

    return scoreRate;
  }

  /// <summary>
  /// スイーツのスコアレート
  /// </summary>
  private long ScoreRatePermyriad (SweetsBase.SweetsType sweetsType, bool isSpinning, bool isShadowing)
  {
    var rate = 10000L; // (1.0 * 10000) = 1倍

    // Only placement sweets collected while spinning use the spin multiplier. Other types, and
    // pickups made while not spinning, keep 1x before bonuses.
    if (IsPlacementSweets(sweetsType) && isSpinning)
    {
      float spinEffect = 0;

      if (isShadowing && EffectUtil.IsEnable(EffectBase.Type.ScoreUp_Spin_Shadow))
      {
        spinEffect += EffectUtil.GetValue(EffectBase.Type.ScoreUp_Spin_Shadow, 10000f);
      }

      // For example, if spinningScoreRate plus spinEffect is 1.5, the rate becomes 15000.
      rate = (long) Mathf.Floor(rate * (spinningScoreRate + spinEffect)); // 小数点切り捨て
    }

    // 個別アップエフェクト

    rate += SeparateSweetsScoreUp(sweetsType);


    // The per-kind bonus from SeparateSweetsScoreUp has already been added, and the group bonus
    // follows. Both are additive permyriad values and are not multiplied by spin. Types with an
    // empty case, and any type not listed, get no group bonus.
    switch (sweetsType)
    {
      case SweetsBase.SweetsType.DropSweetsLv1:
      case SweetsBase.SweetsType.DropSweetsLv2:
      case SweetsBase.SweetsType.DropSweetsLv3:
      case SweetsBase.SweetsType.DropSweetsLv4:
        rate += AddScoreDrop();
        break;

      case SweetsBase.SweetsType.SweetsALv1:
      case SweetsBase.SweetsType.SweetsALv2:
      case SweetsBase.SweetsType.SweetsALv3:

      case SweetsBase.SweetsType.SweetsBLv1:
      case SweetsBase.SweetsType.SweetsBLv2:
      case SweetsBase.SweetsType.SweetsBLv3:
      case SweetsBase.SweetsType.SweetsC:

      case SweetsBase.SweetsType.SweetsDLv1:
      case SweetsBase.SweetsType.SweetsDLv2:

      case SweetsBase.SweetsType.SweetsELv1:
      case SweetsBase.SweetsType.SweetsELv2:
      case SweetsBase.SweetsType.SweetsF:

      case SweetsBase.SweetsType.SweetsGLv1:
      case SweetsBase.SweetsType.SweetsGLv2:
      case SweetsBase.SweetsType.SweetsGLv3:

      case SweetsBase.SweetsType.SweetsHLv1:
      case SweetsBase.SweetsType.SweetsHLv2:

      case SweetsBase.SweetsType.MagnetSweets:
        rate += AddScoreSweets(isShadowing);
        break;

      case SweetsBase.SweetsType.GemLv1:
      case SweetsBase.SweetsType.GemLv2:
      case SweetsBase.SweetsType.GemLv3:
        rate += AddScoreGem();
        break;

      case SweetsBase.SweetsType.Grilled:
        rate += AddScoreGrilled();
        break;

      case SweetsBase.SweetsType.BuriBuri:
        break;

      case SweetsBase.SweetsType.RedPant:
        break;

      case SweetsBase.SweetsType.CurryLv1:
      case SweetsBase.SweetsType.CurryLv2:
      case SweetsBase.SweetsType.CurryLv3:
        break;

      case SweetsBase.SweetsType.MedalLv1:
      case SweetsBase.SweetsType.MedalLv2:
      case SweetsBase.SweetsType.MedalLv3:

      case SweetsBase.SweetsType.Heart:
        break;
    }

    return rate;
  }

  /// <summary>
  /// 敵のスコアアップ
  /// </summary>
  private long AddScoreEnemy (bool isShadowing)
  {
    // Sums raw effect values as permyriad additions. With ScoreUp_Enemy 1000 and no other effect,
    // the enemy rate becomes 11000, which is 1.1x.
    long value = 0;

    if (EffectUtil.IsEnable(EffectBase.Type.ScoreUp_Enemy))
    {
      value += (long) EffectUtil.GetValue(EffectBase.Type.ScoreUp_Enemy);
    }

    // Each effect is gated by its own EffectUtil check (IsEnable, IsEnableSkill or
    // IsEnableAdultSkill), but every value is read with the same GetValue.
    if (EffectUtil.IsEnableSkill(EffectBase.Type.ScoreUpPlus_Enemy))
    {
      value += (long) EffectUtil.GetValue(EffectBase.Type.ScoreUpPlus_Enemy);
    }

    if (EffectUtil.IsEnableAdultSkill(EffectBase.Type.Shiro_EnemyScoreUP))
    {
      value += (long) EffectUtil.GetValue(EffectBase.Type.Shiro_EnemyScoreUP);
    }

    if (EffectUtil.IsEnableAdultSkill(EffectBase.Type.Himawari_EnemyScoreUP))
    {
      value += (long) EffectUtil.GetValue(EffectBase.Type.Himawari_EnemyScoreUP);
    }

    // The shadow bonus counts only when the caller reports shadowing and the effect is enabled.
    if (isShadowing && EffectUtil.IsEnable(EffectBase.Type.ScoreUp_Enemy_Shadow))
    {
      value += (long) EffectUtil.GetValue(EffectBase.Type.ScoreUp_Enemy_Shadow);
    }

    return value;
  }

  /// <summary>
  /// ドロップスイーツのスコアアップ
  /// </summary>
  private long AddScoreDrop ()
  {
    // ScoreUp_DropSweetsAndGem is counted once here and twice in AddScoreGem.
    long value = 0;

    if (EffectUtil.IsEnable(EffectBase.Type.ScoreUp_DropSweets))
    {
      value += (long) EffectUtil.GetValue(EffectBase.Type.ScoreUp_DropSweets);
    }

    if (EffectUtil.IsEnable(EffectBase.Type.ScoreUp_DropSweetsAndGem))
    {
      value += (long) EffectUtil.GetValue(EffectBase.Type.ScoreUp_DropSweetsAndGem);
    }

    if (EffectUtil.IsEnable(EffectBase.Type.ScoreUpPlus_DropSweets))
    {
      value += (long) EffectUtil.GetValue(EffectBase.Type.ScoreUpPlus_DropSweets);
    }

    return value;
  }

  /// <summary>
  /// スイーツのスコアアップ
  /// </summary>
  private long AddScoreSweets (bool isShadowing)
  {
    // Used both by the placement-sweet rates and by the sweets set bonus, so a change here affects
    // both.
    long value = 0;

    if (EffectUtil.IsEnable(EffectBase.Type.ScoreUp_Sweets))
    {
      value += (long) EffectUtil.GetValue(EffectBase.Type.ScoreUp_Sweets);
    }

    if (EffectUtil.IsEnable(EffectBase.Type.NoFire_SweetsScorex10))
    {
      value += (long) EffectUtil.GetValue(EffectBase.Type.NoFire_SweetsScorex10);
    }

    if (EffectUtil.IsEnableSkill(EffectBase.Type.ScoreUpPlus_Sweets))
    {
      value += (long) EffectUtil.GetValue(EffectBase.Type.ScoreUpPlus_Sweets);
    }

    if (EffectUtil.IsEnableAdultSkill(EffectBase.Type.Shiro_SweetsScoreUP))
    {
      value += (long) EffectUtil.GetValue(EffectBase.Type.Shiro_SweetsScoreUP);
    }

    if (EffectUtil.IsEnableAdultSkill(EffectBase.Type.Himawari_SweetsScoreUP))
    {
      value += (long) EffectUtil.GetValue(EffectBase.Type.Himawari_SweetsScoreUP);
    }

    if (isShadowing && EffectUtil.IsEnable(EffectBase.Type.ScoreUp_Sweets_Shadow))
    {
      value += (long) EffectUtil.GetValue(EffectBase.Type.ScoreUp_Sweets_Shadow);
    }

    return value;
  }

  /// <summary>
  /// ジェムのスコアアップ
  /// </summary>
  private long AddScoreGem ()
  {
    long value = 0;

    if (EffectUtil.IsEnable(EffectBase.Type.ScoreUp_DropSweetsAndGem))
    {
      // The value is doubled before truncation, so 250.5 becomes 501 rather than 500.
      value += (long) (EffectUtil.GetValue(EffectBase.Type.ScoreUp_DropSweetsAndGem) * 2);
    }

    if (EffectUtil.IsEnable(EffectBase.Type.ScoreUp_Gem))
    {
      value += (long) EffectUtil.GetValue(EffectBase.Type.ScoreUp_Gem);
    }

    return value;
  }

  /// <summary>
  /// Rate bonus for Grilled only. The flat AddScore_Grilled is added separately in
  /// CalculationScore.
  /// </summary>
  private long AddScoreGrilled ()
  {
    long value = 0;

    if (EffectUtil.IsEnable(EffectBase.Type.ScoreUp_Grilled))
    {
      value += (long) EffectUtil.GetValue(EffectBase.Type.ScoreUp_Grilled);
    }

    return value;
  }

  /// <summary>
  /// スイーツセットボーナスのスコアアップ
  /// </summary>
  private long AddScoreSweetsSetBonus (bool isShadowing)
  {
    // Reached only through the SweetsSetBonus name. It uses the same gating pattern as
    // AddScoreEnemy and AddScoreSweets.
    long value = 0;

    if (EffectUtil.IsEnable(EffectBase.Type.ScoreUp_Perfect))
    {
      value += (long) EffectUtil.GetValue(EffectBase.Type.ScoreUp_Perfect);
    }

    if (EffectUtil.IsEnableSkill(EffectBase.Type.ScoreUpPlus_Perfect))
    {
      value += (long) EffectUtil.GetValue(EffectBase.Type.ScoreUpPlus_Perfect);
    }

    if (EffectUtil.IsEnableAdultSkill(EffectBase.Type.Shiro_PerfectScoreUP))
    {
      value += (long) EffectUtil.GetValue(EffectBase.Type.Shiro_PerfectScoreUP);
    }

    if (EffectUtil.IsEnableAdultSkill(EffectBase.Type.Himawari_PerfectScoreUP))
    {
      value += (long) EffectUtil.GetValue(EffectBase.Type.Himawari_PerfectScoreUP);
    }

    if (isShadowing && EffectUtil.IsEnable(EffectBase.Type.ScoreUp_Perfect_Shadow))
    {
      value += (long) EffectUtil.GetValue(EffectBase.Type.ScoreUp_Perfect_Shadow);
    }

    return value;
  }

  /// <summary>
  /// スイーツの個別アップ
  /// </summary>
  /// <returns></returns>
  private long SeparateSweetsScoreUp (SweetsBase.SweetsType sweetsType)
  {
    // Adds a per-kind bonus keyed on the sweets type. Drop sweets, gems and types without a case
    // add nothing. SweetsB and MagnetSweets share the candy effect, and SweetsE and SweetsF share
    // the cake effect.
    long value = 0;

    switch (sweetsType)
    {
      case SweetsBase.SweetsType.SweetsALv1:
      case SweetsBase.SweetsType.SweetsALv2:
      case SweetsBase.SweetsType.SweetsALv3:
        if (EffectUtil.IsEnable(EffectBase.Type.ScoreUp_Confetties))
        {
          value += (long) EffectUtil.GetValue(EffectBase.Type.ScoreUp_Confetties);
        }
        break;

      case SweetsBase.SweetsType.SweetsBLv1:
      case SweetsBase.SweetsType.SweetsBLv2:
      case SweetsBase.SweetsType.SweetsBLv3:

      case SweetsBase.SweetsType.MagnetSweets:
        if (EffectUtil.IsEnable(EffectBase.Type.ScoreUp_Candys))
        {
          value += (long) EffectUtil.GetValue(EffectBase.Type.ScoreUp_Candys);
        }
        break;

      case SweetsBase.SweetsType.SweetsC:
        if (EffectUtil.IsEnable(EffectBase.Type.ScoreUp_Cookies))
        {
          value += (long) EffectUtil.GetValue(EffectBase.Type.ScoreUp_Cookies);
        }
        break;


      case SweetsBase.SweetsType.SweetsDLv1:
      case SweetsBase.SweetsType.SweetsDLv2:
        if (EffectUtil.IsEnable(EffectBase.Type.ScoreUp_Donuts))
        {
          value += (long) EffectUtil.GetValue(EffectBase.Type.ScoreUp_Donuts);
        }
        break;

      case SweetsBase.SweetsType.SweetsELv1:
      case SweetsBase.SweetsType.SweetsELv2:

      case SweetsBase.SweetsType.SweetsF:
        if (EffectUtil.IsEnable(EffectBase.Type.ScoreUp_Cakes))
        {
          value += (long) EffectUtil.GetValue(EffectBase.Type.ScoreUp_Cakes);
        }
        break;

      case SweetsBase.SweetsType.SweetsGLv1:
      case SweetsBase.SweetsType.SweetsGLv2:
      case SweetsBase.SweetsType.SweetsGLv3:
        if (EffectUtil.IsEnable(EffectBase.Type.ScoreUp_CottonCandy))
        {
          value += (long) EffectUtil.GetValue(EffectBase.Type.ScoreUp_CottonCandy);
        }
        break;

      case SweetsBase.SweetsType.SweetsHLv1:
      case SweetsBase.SweetsType.SweetsHLv2:
        if (EffectUtil.IsEnable(EffectBase.Type.ScoreUp_Macaron))
        {
          value += (long) EffectUtil.GetValue(EffectBase.Type.ScoreUp_Macaron);
        }
        break;
    }

    return value;
  }

}
