using NUnit.Framework;

namespace Game.Tests
{
    /// <summary>
    /// Supporters run as a player would: a new player (who owns Buddy and Pal) registers, then
    /// opens the supporter list from the Menu, views Pal's level info (master/otomo) and equips Pal;
    /// the Menu then shows Pal and loads its model.
    /// </summary>
    [TestFixture]
    public class JobsSupporterTests
    {
        JobRun run;
        string output;
        int exit;

        const string Script = MenuScripts.FirstMenu + @"
tap PanelLeft/GridMenu/Button1Otomo MenuController.OnClickOtomo
wait log user/supporter_condition
wait 3
show DialogChild
tap GridN/Supporter2/UnLocked/LvGauge/ButtonPlus
wait log master/otomo
wait 1
show DialogChild/PanelDialog(Clone)/DialogChild
tap DialogChild/PanelDialog(Clone)/DialogChild/BG/ButtonClose
wait 1
tap GridN/Supporter2/UnLocked/Status
wait 3
tap DialogChild/ButtonClose
wait 2
show ViewCharacter
";

        [OneTimeSetUp]
        public void Play()
        {
            run = new JobRun();
            run.Register();
            exit = run.Play(Script, out output);
        }

        [OneTimeTearDown]
        public void Stop() { run.Dispose(); }

        // The list shows both owned supporters (of four), the level dialog shows Pal's effect now,
        // at the next level and at the top level with the level-up price, and equipping Pal shows it in
        // the Menu.
        [Test]
        public void Supporters_ListLevelInfoAndEquip()
        {
            StringAssert.IsMatch(@"(?s)> show DialogChild\r?\n.*Amount/Detail: ""2/4"".*GridN/Supporter1/CharaName2: ""Buddy"".*GridN/Supporter2/CharaName2: ""Pal"".*dialog .*\[Otomo\]", output);
            StringAssert.IsMatch(@"(?s)> wait log master/otomo.*BodyAlone/Effect1/Before: ""0\.1%"".*Effect1/After: ""0\.12%"".*Effect1/Text: ""Enemy score up"".*Effect1/MaxLevelScore: ""0\.28%"".*BG/Name: ""Pal"".*BG/Button/PriceLabel: ""100"".*\[Otomolevel\]", output);
            StringAssert.IsMatch(@"(?s)> tap GridN/Supporter2/UnLocked/Status.*supporter2\.android\.unity3d.*ViewCharacter/LabelOtomoName: ""Pal""", output);
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", output);
            Assert.That(exit, Is.EqualTo(0), output);
        }
    }
}
