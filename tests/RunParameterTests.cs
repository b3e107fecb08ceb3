using System.Collections.Generic;
using NUnit.Framework;
using T = EffectBase.Type;

namespace Game.Tests
{
    /// <summary>
    /// The run's parameters: master run_setting rows plus run/data_update overrides, and the skill
    /// effects of user/get_effects merged the way RunSceneController applies them.
    /// </summary>
    [TestFixture]
    public class RunParameterTests
    {
        [TearDown]
        public void Reset()
        {
            RunParameter.instance.ClearOverwriteRunSettings();
            RunParameter.instance.effectparams = null;
            EffectUtil.Clear();
            // Clear re-reads sweets_base, so it needs the test's master data.
            if (GameData.masterData != null) RunParameter.instance.Clear();
            TestData.Reset();
        }

        static string Row(RunSetting.SettingType id, float p1, float p2 = 0)
        {
            return string.Format(@"{{""setting_id"":{0},""param1"":{1},""param2"":{2},""param3"":0}}", (int)id, p1, p2);
        }

        static string Effect(T type, int param, int second = 0)
        {
            return string.Format(@"""{0}"":{{""param"":{1},""second"":{2},""adult_id"":1000,""item_id"":1}}", (int)type, param, second);
        }

        // A skill counts while it is a card/supporter skill or an adult skill with seconds left;
        // GetValue takes the larger of the two, GetMinValue the smaller.
        [Test]
        public void EffectUtil_AdultSkillCountsOnlyWithSecondsLeft()
        {
            var skill = new Dictionary<T, float> { { T.TimePlus_Ladder, 150 }, { T.ScoreUp_Spin, 2000 } };
            var adult = new Dictionary<T, AdultSkillPair> {
                { T.TimePlus_Ladder, new AdultSkillPair { value = 300, second = 5 } },
                { T.ScoreUp_Spin, new AdultSkillPair { value = 5000, second = 0 } },
                { T.Resist_Gas, new AdultSkillPair { value = 1, second = 3 } } };
            EffectUtil.Initialize(skill, adult);

            Assert.IsTrue(EffectUtil.IsEnable(T.Resist_Gas));
            Assert.IsFalse(EffectUtil.IsEnableSkill(T.Resist_Gas));
            Assert.IsFalse(EffectUtil.IsEnableAdultSkill(T.ScoreUp_Spin));
            Assert.IsFalse(EffectUtil.IsEnable(T.Defeat_Magnet));
            Assert.AreEqual(300f, EffectUtil.GetValue(T.TimePlus_Ladder));
            Assert.AreEqual(150f, EffectUtil.GetMinValue(T.TimePlus_Ladder));
            Assert.AreEqual(3f, EffectUtil.GetValue(T.TimePlus_Ladder, 100f));
            Assert.AreEqual(2000f, EffectUtil.GetValue(T.ScoreUp_Spin));
            Assert.AreEqual(0f, EffectUtil.GetValue(T.Defeat_Magnet));
        }

        // Master rows apply first and override rows after them (later wins); a fire norma of 0 is
        // ignored; rate effects ("Defeat_*") keep the lower of card and supporter, others add up;
        // heart drops scale by the supporter's heart bonus; time-plus effects add value/100 s; a
        // starting adult effect lasts its own value.
        [Test]
        public void ApplyRunParameter_MergesSettingsAndEffects()
        {
            TestData.Install(TestData.Master("{\"sweets_base\":[],\"run_setting\":[" + string.Join(",",
                Row(RunSetting.SettingType.RocketDefaultTime, 450), Row(RunSetting.SettingType.MagnetDefaultTime, 300),
                Row(RunSetting.SettingType.FirePointNorma, 0), Row(RunSetting.SettingType.SpinRate, 15000),
                Row(RunSetting.SettingType.AreaEnabled, 3, 1), Row(RunSetting.SettingType.AreaEnabled, 4, 1)) + "]}"));
            GameData.userData = TestData.User();
            var run = RunParameter.instance;
            run.Clear();
            EffectUtil.Initialize(run.skillEffect, run.adultSkillEffect);

            Assert.IsTrue(run.NeedOverwriteRunSettings(1, 2));
            run.OverwriteRunSettings(1, 2, (List<object>)Conversion.Json.Decode("[" + string.Join(",",
                Row(RunSetting.SettingType.RocketDefaultTime, 500), Row(RunSetting.SettingType.AreaEnabled, 3, 0)) + "]"));
            Assert.IsFalse(run.NeedOverwriteRunSettings(1, 2));
            Assert.IsTrue(run.NeedOverwriteRunSettings(1, 3));

            run.effectparams = new EffectParams(TestData.Json("{" +
                "\"cosplay\":{" + string.Join(",", Effect(T.Defeat_Magnet, 60), Effect(T.TimePlus_Rocket, 150), Effect(T.FallObject_Heart, 100)) + "}," +
                "\"supporter\":{" + string.Join(",", Effect(T.Defeat_Magnet, 80), Effect(T.TimePlus_Rocket, 50), Effect(T.CosHeartScoreUp_1, 5000)) + "}," +
                "\"adult\":{" + string.Join(",", Effect(T.TimePlus_Magnet, 400, 10), Effect(T.Starting_Rocket, 300, 0)) + "}}"));
            run.Initialize(new RunParameter.InitizalizeParameters { dashDuration = 3, magnetDuration = 2, spinningScoreRate = 1, firePointNorma = 0 });
            run.ApplyRunParameter();

            Assert.AreEqual(600f, run.firePointNorma);
            Assert.AreEqual(1.5f, run.spinningScoreRate);
            CollectionAssert.AreEquivalent(new[] { 4 }, run.areaList);
            Assert.AreEqual(150f, run.medalAdjust);
            Assert.AreEqual(60f, run.skillEffect[T.Defeat_Magnet]);
            Assert.AreEqual(200f, run.skillEffect[T.TimePlus_Rocket]);
            Assert.AreEqual(150f, run.skillEffect[T.FallObject_Heart]);
            Assert.IsTrue(run.needHeartFactory);
            Assert.AreEqual(5f + 2f, run.dashDuration, 1e-4);
            Assert.AreEqual(3f + 4f, run.magnetDuration, 1e-4);
            Assert.AreEqual(300f, run.adultSkillEffect[T.Starting_Rocket].second);
        }
    }
}
