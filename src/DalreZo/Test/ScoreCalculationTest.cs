/*
 * NUnit tests that fix the results of ScoreCalculator.CalculationScore for an input score of 1000
 * under chosen sets of score-up effects. Each test fills a dictionary of effect rates and gives
 * it, with an empty adult-skill dictionary, to both a new ScoreCalculator and
 * EffectUtil.Initialize. It then compares the calculator's output with a value worked out by hand.
 * Expected values follow score * rate / 10000 with integer division: a rate of 10000 leaves the
 * score unchanged, and matching effects add their values to it. Most tests named NoEffect leave
 * out the effect that would apply to the tested item, while the Effect tests include it. Asserts
 * that pass true as the third argument expect, for some item kinds, a rate scaled by the spin rate
 * in place of 10000.
 */
using NUnit.Framework;
using System.Collections.Generic;

namespace DalreZo.Test
{
    [TestFixture]
    public class ScoreCalculationTest
    {
        /// <summary>
        /// Effect rates on the scale where 10000 means an unchanged score. The expected-value
        /// formulas repeat 2500, 5000, 7500 and 12500 as literals, so changing a value here also
        /// means changing its matching literal below.
        /// </summary>
        private const float ScoreUp_Sweets_Value = 2500f;
        private const float ScoreUp_DropSweets_Value = 5000f;
        private const float ScoreUp_DropSweetsAndGem_Value = 7500f;
        /// <summary>
        /// Besides serving as the enemy effect, this value times the spin rate is the expected base
        /// rate whenever the third argument is true.
        /// </summary>
        private const float ScoreUp_Enemy_Value = 10000f;
        private const float ScoreUp_Perfect_Value = 12500f;

        /// <summary>
        /// Runs once per spin rate, 3 cases. Without ScoreUp_Sweets and ScoreUp_Perfect,
        /// "SweetsSetBonus" is expected to keep 1000 on the plain path and to scale only by the
        /// calculator's spinningScoreRate on the other.
        /// </summary>
        [Test]
        public void Test_PerfectBonus_NoEffect(
            [Values(1f, 1.5f, 2f)] float spinRate)
        {
            var dropSweets = new Dictionary<EffectBase.Type, float>();
            dropSweets.Add(EffectBase.Type.ScoreUp_DropSweets, ScoreUp_DropSweets_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_DropSweetsAndGem, ScoreUp_DropSweetsAndGem_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_Enemy, ScoreUp_Enemy_Value);

            var adultSkill = new Dictionary<EffectBase.Type, AdultSkillPair>();

            // The calculator and EffectUtil get the same two dictionaries. adultSkill is empty in
            // every test here, so each test varies only the dropSweets entries.
            var scoreCalculator = new ScoreCalculator(spinRate, dropSweets, adultSkill);
            EffectUtil.Initialize(dropSweets, adultSkill);

            // Using 1000 keeps each worked result a whole number for the rates used in these
            // tests.
            long score = 1000L;
            long baseRate = 10000L;
            // Cast to long, so a spinningScoreRate of 1.5 gives 15000. The rate is read back from
            // the calculator rather than taken from spinRate directly.
            long dropRate = (long)(ScoreUp_Enemy_Value * scoreCalculator.spinningScoreRate);

            long testScore =
                score
                * baseRate
                / 10000L;
            // Example: spinningScoreRate 2 gives dropRate 20000, and 1000 * 20000 / 10000 = 2000.
            long testScoreDrop =
                score
                * dropRate
                / 10000L;

            // Plain path: 1000 * 10000 / 10000 = 1000, the score unchanged.
            Assert.AreEqual(
                testScore,
                scoreCalculator.CalculationScore(
                    score,
                    "SweetsSetBonus",
                    false,
                    false));

            // True path: the base becomes dropRate in place of 10000, and neither of the missing
            // effects adds anything.
            Assert.AreEqual(
                testScoreDrop,
                scoreCalculator.CalculationScore(
                    score,
                    "SweetsSetBonus",
                    true,
                    false));
        }

        /// <summary>
        /// Same setup plus ScoreUp_Sweets and ScoreUp_Perfect, both of which are expected to add to
        /// the rate for "SweetsSetBonus".
        /// </summary>
        [Test]
        public void Test_PerfectBonus_Effect(
            [Values(1f, 1.5f, 2f)] float spinRate)
        {
            var dropSweets = new Dictionary<EffectBase.Type, float>();
            dropSweets.Add(EffectBase.Type.ScoreUp_Sweets, ScoreUp_Sweets_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_DropSweets, ScoreUp_DropSweets_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_DropSweetsAndGem, ScoreUp_DropSweetsAndGem_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_Enemy, ScoreUp_Enemy_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_Perfect, ScoreUp_Perfect_Value);

            var adultSkill = new Dictionary<EffectBase.Type, AdultSkillPair>();

            var scoreCalculator = new ScoreCalculator(spinRate, dropSweets, adultSkill);
            EffectUtil.Initialize(dropSweets, adultSkill);

            long score = 1000L;
            long baseRate = 10000L;
            long dropRate = (long)(ScoreUp_Enemy_Value * scoreCalculator.spinningScoreRate);

            // 1000 * (10000 + 2500 + 12500) / 10000 = 2500 on the plain path.
            long testScore =
                score
                * (baseRate + 2500L + 12500L)
                / 10000L;
            // With spinningScoreRate 1.5: 1000 * (15000 + 2500 + 12500) / 10000 = 3000.
            long testScoreDrop =
                score
                * (dropRate + 2500L + 12500L)
                / 10000L;

            Assert.AreEqual(
                testScore,
                scoreCalculator.CalculationScore(
                    score,
                    "SweetsSetBonus",
                    false,
                    false));

            Assert.AreEqual(
                testScoreDrop,
                scoreCalculator.CalculationScore(
                    score,
                    "SweetsSetBonus",
                    true,
                    false));
        }

        /// <summary>
        /// 3 spin rates × 3 object names = 9 cases. Even with all five effects registered, these
        /// names are expected to return the score unchanged on both paths.
        /// </summary>
        [Test]
        public void Test_Objects_NoEffect(
            [Values(1f, 1.5f, 2f)] float spinRate,
            [Values("Distance10m", "Jump", "DoubleJump")] string objectName)
        {
            var dropSweets = new Dictionary<EffectBase.Type, float>();
            dropSweets.Add(EffectBase.Type.ScoreUp_Sweets, ScoreUp_Sweets_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_DropSweets, ScoreUp_DropSweets_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_DropSweetsAndGem, ScoreUp_DropSweetsAndGem_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_Enemy, ScoreUp_Enemy_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_Perfect, ScoreUp_Perfect_Value);

            var adultSkill = new Dictionary<EffectBase.Type, AdultSkillPair>();

            var scoreCalculator = new ScoreCalculator(spinRate, dropSweets, adultSkill);
            EffectUtil.Initialize(dropSweets, adultSkill);

            long score = 1000L;

            long testScore = 1000L;

            Assert.AreEqual(
                testScore,
                scoreCalculator.CalculationScore(
                    score,
                    objectName,
                    false,
                    false));

            // Passing true is not expected to apply the spin rate to these names either.
            Assert.AreEqual(
                testScore,
                scoreCalculator.CalculationScore(
                    score,
                    objectName,
                    true,
                    false));
        }

        /// <summary>
        /// 18 cases. This overload takes an enemy type and only one flag. With ScoreUp_Enemy
        /// absent, every listed enemy keeps the score.
        /// </summary>
        [Test]
        public void Test_Enemy_NoEffect(
            [Values(1f, 1.5f, 2f)] float spinRate,
            [Values(
                RunSetting.Enemy.BlackCloud,
                RunSetting.Enemy.FlyingEnemy,
                RunSetting.Enemy.Meteo,
                RunSetting.Enemy.Needle,
                RunSetting.Enemy.NormalEnemy,
                RunSetting.Enemy.TallEnemy
                )] RunSetting.Enemy enemyType)
        {
            var dropSweets = new Dictionary<EffectBase.Type, float>();
            dropSweets.Add(EffectBase.Type.ScoreUp_Sweets, ScoreUp_Sweets_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_DropSweets, ScoreUp_DropSweets_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_DropSweetsAndGem, ScoreUp_DropSweetsAndGem_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_Perfect, ScoreUp_Perfect_Value);

            var adultSkill = new Dictionary<EffectBase.Type, AdultSkillPair>();

            var scoreCalculator = new ScoreCalculator(spinRate, dropSweets, adultSkill);
            EffectUtil.Initialize(dropSweets, adultSkill);

            long score = 1000L;

            long testScore = score;

            Assert.AreEqual(
                testScore,
                scoreCalculator.CalculationScore(
                    score,
                    enemyType,
                    false));
        }

        /// <summary>
        /// With ScoreUp_Enemy at 10000 the rate becomes 10000 + 10000, so every enemy type is
        /// expected to double the score for every spin rate. The spin rate does not enter this
        /// expectation.
        /// </summary>
        [Test]
        public void Test_Enemy_Effect(
            [Values(1f, 1.5f, 2f)] float spinRate,
            [Values(
                RunSetting.Enemy.BlackCloud,
                RunSetting.Enemy.FlyingEnemy,
                RunSetting.Enemy.Meteo,
                RunSetting.Enemy.Needle,
                RunSetting.Enemy.NormalEnemy,
                RunSetting.Enemy.TallEnemy
                )] RunSetting.Enemy enemyType)
        {
            var dropSweets = new Dictionary<EffectBase.Type, float>();
            dropSweets.Add(EffectBase.Type.ScoreUp_Sweets, ScoreUp_Sweets_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_DropSweets, ScoreUp_DropSweets_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_DropSweetsAndGem, ScoreUp_DropSweetsAndGem_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_Enemy, ScoreUp_Enemy_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_Perfect, ScoreUp_Perfect_Value);

            var adultSkill = new Dictionary<EffectBase.Type, AdultSkillPair>();

            var scoreCalculator = new ScoreCalculator(spinRate, dropSweets, adultSkill);
            EffectUtil.Initialize(dropSweets, adultSkill);

            long score = 1000L;

            // 1000 * 20000 / 10000 = 2000.
            long testScore = score * 20000L / 10000L;

            Assert.AreEqual(
                testScore,
                scoreCalculator.CalculationScore(
                    score,
                    enemyType,
                    false));
        }

        /// <summary>
        /// 12 cases. With neither drop-sweets effect present, the plain path keeps 1000 and the
        /// true path multiplies by spinRate.
        /// </summary>
        [Test]
        public void Test_DropSweets_NoEffect(
            [Values(1f, 1.5f, 2f)] float spinRate,
            [Values(
                SweetsBase.SweetsType.DropSweetsLv1,
                SweetsBase.SweetsType.DropSweetsLv2,
                SweetsBase.SweetsType.DropSweetsLv3,
                SweetsBase.SweetsType.DropSweetsLv4
            )] SweetsBase.SweetsType sweetsType
            )
        {
            var dropSweets = new Dictionary<EffectBase.Type, float>();
            dropSweets.Add(EffectBase.Type.ScoreUp_Sweets, ScoreUp_Sweets_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_Enemy, ScoreUp_Enemy_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_Perfect, ScoreUp_Perfect_Value);

            var adultSkill = new Dictionary<EffectBase.Type, AdultSkillPair>();

            var scoreCalculator = new ScoreCalculator(spinRate, dropSweets, adultSkill);
            EffectUtil.Initialize(dropSweets, adultSkill);

            long score = 1000L;

            long testScore = score;
            // Uses the test's spinRate rather than spinningScoreRate. The cast drops any fraction,
            // so the results are 1000, 1500 and 2000 for the three rates.
            long testDropScore = (long)(score * spinRate);

            // The plain path keeps 1000 for every drop-sweets level.
            Assert.AreEqual(
                testScore,
                scoreCalculator.CalculationScore(
                    score,
                    sweetsType,
                    false,
                    false));

            Assert.AreEqual(
                testDropScore,
                scoreCalculator.CalculationScore(
                    score,
                    sweetsType,
                    true,
                    false));
        }

        /// <summary>
        /// With all five effects present, drop sweets are expected to take ScoreUp_DropSweets and
        /// ScoreUp_DropSweetsAndGem on both paths, but not ScoreUp_Sweets.
        /// </summary>
        [Test]
        public void Test_DropSweets_Effect(
            [Values(1f, 1.5f, 2f)] float spinRate,
            [Values(
                SweetsBase.SweetsType.DropSweetsLv1,
                SweetsBase.SweetsType.DropSweetsLv2,
                SweetsBase.SweetsType.DropSweetsLv3,
                SweetsBase.SweetsType.DropSweetsLv4
            )] SweetsBase.SweetsType sweetsType)
        {
            var dropSweets = new Dictionary<EffectBase.Type, float>();
            dropSweets.Add(EffectBase.Type.ScoreUp_Sweets, ScoreUp_Sweets_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_DropSweets, ScoreUp_DropSweets_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_DropSweetsAndGem, ScoreUp_DropSweetsAndGem_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_Enemy, ScoreUp_Enemy_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_Perfect, ScoreUp_Perfect_Value);

            var adultSkill = new Dictionary<EffectBase.Type, AdultSkillPair>();

            var scoreCalculator = new ScoreCalculator(spinRate, dropSweets, adultSkill);
            EffectUtil.Initialize(dropSweets, adultSkill);

            long score = 1000L;

            // 10000 + 5000 + 7500 = 22500, so 1000 becomes 2250.
            long testScore = score
                * 22500L / 10000L;
            // spinRate 1.5 gives 15000 + 5000 + 7500 = 27500, or 2750; spinRate 2 gives 32500, or
            // 3250.
            long testDropScore = score
                * ((long)(ScoreUp_Enemy_Value * spinRate) + 5000L + 7500L) / 10000L;

            Assert.AreEqual(
                testScore,
                scoreCalculator.CalculationScore(
                    score,
                    sweetsType,
                    false,
                    false));

            Assert.AreEqual(
                testDropScore,
                scoreCalculator.CalculationScore(
                    score,
                    sweetsType,
                    true,
                    false));
        }

        /// <summary>
        /// 3 spin rates × 18 sweets types = 54 cases, with ScoreUp_Sweets left out.
        /// </summary>
        [Test]
        public void Test_NormalSweets_NoEffect(
                    [Values(1f, 1.5f, 2f)] float spinRate,
            [Values(
                SweetsBase.SweetsType.SweetsALv1,
                SweetsBase.SweetsType.SweetsALv2,
                SweetsBase.SweetsType.SweetsALv3,
                SweetsBase.SweetsType.SweetsBLv1,
                SweetsBase.SweetsType.SweetsBLv2,
                SweetsBase.SweetsType.SweetsBLv3,
                SweetsBase.SweetsType.SweetsC,
                SweetsBase.SweetsType.SweetsDLv1,
                SweetsBase.SweetsType.SweetsDLv2,
                SweetsBase.SweetsType.SweetsELv1,
                SweetsBase.SweetsType.SweetsELv2,
                SweetsBase.SweetsType.SweetsF,
                SweetsBase.SweetsType.SweetsGLv1,
                SweetsBase.SweetsType.SweetsGLv2,
                SweetsBase.SweetsType.SweetsGLv3,
                SweetsBase.SweetsType.SweetsHLv1,
                SweetsBase.SweetsType.SweetsHLv2,
                SweetsBase.SweetsType.MagnetSweets
            )] SweetsBase.SweetsType sweetsType)
        {
            var dropSweets = new Dictionary<EffectBase.Type, float>();
            dropSweets.Add(EffectBase.Type.ScoreUp_DropSweets, ScoreUp_DropSweets_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_DropSweetsAndGem, ScoreUp_DropSweetsAndGem_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_Enemy, ScoreUp_Enemy_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_Perfect, ScoreUp_Perfect_Value);

            var adultSkill = new Dictionary<EffectBase.Type, AdultSkillPair>();

            var scoreCalculator = new ScoreCalculator(spinRate, dropSweets, adultSkill);
            EffectUtil.Initialize(dropSweets, adultSkill);

            long score = 1000L;
            long baseRate = 10000L;
            long dropRate = (long)(ScoreUp_Enemy_Value * scoreCalculator.spinningScoreRate);

            long testScore =
                score
                * baseRate
                / 10000L;
            long testScoreDrop =
                score
                * dropRate
                / 10000L;

            Assert.AreEqual(
                testScore,
                scoreCalculator.CalculationScore(
                    score,
                    sweetsType,
                    false,
                    false));

            // Even with no matching effect, the true path expects the spin-scaled rate: 1000 *
            // 20000 / 10000 = 2000 when spinningScoreRate is 2.
            Assert.AreEqual(
                testScoreDrop,
                scoreCalculator.CalculationScore(
                    score,
                    sweetsType,
                    true,
                    false));
        }

        /// <summary>
        /// 54 cases with every effect present. Only ScoreUp_Sweets is expected to add to normal
        /// sweets.
        /// </summary>
        [Test]
        public void Test_NormalSweets_Effect(
            [Values(1f, 1.5f, 2f)] float spinRate,
            [Values(
                SweetsBase.SweetsType.SweetsALv1,
                SweetsBase.SweetsType.SweetsALv2,
                SweetsBase.SweetsType.SweetsALv3,
                SweetsBase.SweetsType.SweetsBLv1,
                SweetsBase.SweetsType.SweetsBLv2,
                SweetsBase.SweetsType.SweetsBLv3,
                SweetsBase.SweetsType.SweetsC,
                SweetsBase.SweetsType.SweetsDLv1,
                SweetsBase.SweetsType.SweetsDLv2,
                SweetsBase.SweetsType.SweetsELv1,
                SweetsBase.SweetsType.SweetsELv2,
                SweetsBase.SweetsType.SweetsF,
                SweetsBase.SweetsType.SweetsGLv1,
                SweetsBase.SweetsType.SweetsGLv2,
                SweetsBase.SweetsType.SweetsGLv3,
                SweetsBase.SweetsType.SweetsHLv1,
                SweetsBase.SweetsType.SweetsHLv2,
                SweetsBase.SweetsType.MagnetSweets
            )] SweetsBase.SweetsType sweetsType)
        {
            var dropSweets = new Dictionary<EffectBase.Type, float>();
            dropSweets.Add(EffectBase.Type.ScoreUp_Sweets, ScoreUp_Sweets_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_DropSweets, ScoreUp_DropSweets_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_DropSweetsAndGem, ScoreUp_DropSweetsAndGem_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_Enemy, ScoreUp_Enemy_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_Perfect, ScoreUp_Perfect_Value);

            var adultSkill = new Dictionary<EffectBase.Type, AdultSkillPair>();

            var scoreCalculator = new ScoreCalculator(spinRate, dropSweets, adultSkill);
            EffectUtil.Initialize(dropSweets, adultSkill);

            long score = 1000L;
            long baseRate = 10000L;
            long dropRate = (long)(ScoreUp_Enemy_Value * scoreCalculator.spinningScoreRate);

            // 1000 * 12500 / 10000 = 1250.
            long testScore =
                score
                * (baseRate + 2500L)
                / 10000L;
            // With spinningScoreRate 1.5: 1000 * (15000 + 2500) / 10000 = 1750.
            long testScoreDrop =
                score
                * (dropRate + 2500L)
                / 10000L;

            Assert.AreEqual(
                testScore,
                scoreCalculator.CalculationScore(
                    score,
                    sweetsType,
                    false,
                    false));

            Assert.AreEqual(
                testScoreDrop,
                scoreCalculator.CalculationScore(
                    score,
                    sweetsType,
                    true,
                    false));
        }

        /// <summary>
        /// 9 cases without ScoreUp_DropSweetsAndGem. Gems keep 1000 on both paths, so the true path
        /// applies no spin rate to them.
        /// </summary>
        [Test]
        public void Test_Gem_NoEffect(
            [Values(1f, 1.5f, 2f)] float spinRate,
            [Values(
                SweetsBase.SweetsType.GemLv1,
                SweetsBase.SweetsType.GemLv2,
                SweetsBase.SweetsType.GemLv3
            )] SweetsBase.SweetsType sweetsType)
        {
            var dropSweets = new Dictionary<EffectBase.Type, float>();
            dropSweets.Add(EffectBase.Type.ScoreUp_Sweets, ScoreUp_Sweets_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_DropSweets, ScoreUp_DropSweets_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_Enemy, ScoreUp_Enemy_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_Perfect, ScoreUp_Perfect_Value);

            var adultSkill = new Dictionary<EffectBase.Type, AdultSkillPair>();

            var scoreCalculator = new ScoreCalculator(spinRate, dropSweets, adultSkill);
            EffectUtil.Initialize(dropSweets, adultSkill);

            long score = 1000L;

            long testScore = score;

            Assert.AreEqual(
                testScore,
                scoreCalculator.CalculationScore(
                    score,
                    sweetsType,
                    false,
                    false));

            // Same expectation as the plain path: for gems the third argument changes nothing
            // here.
            Assert.AreEqual(
                testScore,
                scoreCalculator.CalculationScore(
                    score,
                    sweetsType,
                    true,
                    false));
        }

        /// <summary>
        /// With all effects present, gems are expected to give 2500 on both paths for every spin
        /// rate.
        /// </summary>
        [Test]
        public void Test_Gem_Effect(
            [Values(1f, 1.5f, 2f)] float spinRate,
            [Values(
                SweetsBase.SweetsType.GemLv1,
                SweetsBase.SweetsType.GemLv2,
                SweetsBase.SweetsType.GemLv3
            )] SweetsBase.SweetsType sweetsType)
        {
            var dropSweets = new Dictionary<EffectBase.Type, float>();
            dropSweets.Add(EffectBase.Type.ScoreUp_Sweets, ScoreUp_Sweets_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_DropSweets, ScoreUp_DropSweets_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_DropSweetsAndGem, ScoreUp_DropSweetsAndGem_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_Enemy, ScoreUp_Enemy_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_Perfect, ScoreUp_Perfect_Value);

            var adultSkill = new Dictionary<EffectBase.Type, AdultSkillPair>();

            var scoreCalculator = new ScoreCalculator(spinRate, dropSweets, adultSkill);
            EffectUtil.Initialize(dropSweets, adultSkill);

            long score = 1000L;

            // 1000 * 25000 / 10000 = 2500. The total rate is fixed here and does not vary with
            // spinRate.
            long testScore = score
                * 25000L / 10000L;

            Assert.AreEqual(
                testScore,
                scoreCalculator.CalculationScore(
                    score,
                    sweetsType,
                    false,
                    false));

            Assert.AreEqual(
                testScore,
                scoreCalculator.CalculationScore(
                    score,
                    sweetsType,
                    true,
                    false));
        }

        /// <summary>
        /// 27 cases. With every effect present, these types are still expected to return 1000 on
        /// both paths.
        /// </summary>
        [Test]
        public void Test_OtherSweets_NoEffect(
            [Values(1f, 1.5f, 2f)] float spinRate,
            [Values(
                SweetsBase.SweetsType.RedPant,
                SweetsBase.SweetsType.Heart,
                SweetsBase.SweetsType.BuriBuri,
                SweetsBase.SweetsType.CurryLv1,
                SweetsBase.SweetsType.CurryLv2,
                SweetsBase.SweetsType.CurryLv3,
                SweetsBase.SweetsType.MedalLv1,
                SweetsBase.SweetsType.MedalLv2,
                SweetsBase.SweetsType.MedalLv3
            )] SweetsBase.SweetsType sweetsType)
        {
            var dropSweets = new Dictionary<EffectBase.Type, float>();
            dropSweets.Add(EffectBase.Type.ScoreUp_Sweets, ScoreUp_Sweets_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_DropSweets, ScoreUp_DropSweets_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_DropSweetsAndGem, ScoreUp_DropSweetsAndGem_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_Enemy, ScoreUp_Enemy_Value);
            dropSweets.Add(EffectBase.Type.ScoreUp_Perfect, ScoreUp_Perfect_Value);

            var adultSkill = new Dictionary<EffectBase.Type, AdultSkillPair>();

            var scoreCalculator = new ScoreCalculator(spinRate, dropSweets, adultSkill);
            EffectUtil.Initialize(dropSweets, adultSkill);

            long score = 1000L;

            long testScore = 1000L;

            Assert.AreEqual(
                testScore,
                scoreCalculator.CalculationScore(
                    score,
                    sweetsType,
                    false,
                    false));

            // The true path gives 1000 as well.
            Assert.AreEqual(
                testScore,
                scoreCalculator.CalculationScore(
                    score,
                    sweetsType,
                    true,
                    false));
        }
    }
}
