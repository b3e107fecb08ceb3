using System.Text.RegularExpressions;
using NUnit.Framework;

namespace Game.Tests
{
    /// <summary>
    /// The bargain run as a player would (server stand-in and Player, see JobsTests): the Menu's
    /// tension gauge, its points growing with a solo run, the bargain opened from the gauge, one silver
    /// draw paid with the points its confirm shows, the result, and then the gold draw the player can no
    /// longer pay for. One registration, then one run from the Menu.
    /// </summary>
    [TestFixture]
    public class JobsBargainTests
    {
        JobRun run;
        string output;
        int exit;

        // The draw's animation clips are not run: their events are tapped in as the clips would call them.
        const string Script = MenuScripts.FirstMenu + @"
show TentionGage
" + MenuScripts.StartRun + @"
wait scene Game
wait log run/run_finish
wait object Result(Clone)
tap Result(Clone)/Button1 ResultController.OnClickButton1
wait scene Menu
wait log friend/Inquiry
wait 6
show TentionGage
tap TentionGage
wait log bargain/condition2
wait 1
show DialogChild
tap BtnNormal/On
wait object GachaStart/button2
show GachaStart
tap GachaStart/button2
wait log gacha/gacha_data
wait object TouchButton
tap TouchButton BargainAnimation.BargainAniStart
tap BargainObject BargainAnimation.ZoomUpDepatoObject
tap BG/Star BargainAnimation.WhiteOut
tap BargainObject/Cosplay BargainAnimation.BargainAniEnd
wait object ButtonClose2
show KindCosplay
tap ButtonClose2
wait 1
show DialogChild
tap BtnPremium/Off
wait object Shortage/button3
show Shortage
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

        string After(string action)
        {
            return Regex.Match(output, "(?s)" + Regex.Escape("> " + action) + ".*?(?=> tap|$)").Value;
        }

        // The gauge starts empty and counts up to the run's 100 points (of the 300 that fill it); the
        // silver draw is open at its 100 points, the gold one 200 points away. The draw charges the
        // 100 points the confirm shows for a card of the silver box, after which the top shows both
        // draws out of reach and the gold one's tap shows the shortage.
        [Test]
        public void Bargain_RunFillsGaugeThenDrawThenShortage()
        {
            Assert.That(After("show TentionGage"), Does.Contain("TentionGage/BG/Label/LabelGageNormal: \"0/300\""));
            Assert.That(run.ServerLog, Does.Contain("player 1 earned 100 bargain points (Finish a run): 100 held, 100 today"));
            StringAssert.IsMatch(@"(?s)wait 6.*TentionGage/BG/Label/LabelGageNormal: ""100/300""", output);
            string top = After("wait log bargain/condition2");
            Assert.That(top, Does.Contain("BG/BtnNormal/On/LabelPoint: \"100pt\""));
            Assert.That(top, Does.Contain("BG/BtnPremium/Off/LabelPoint: \"あと200pt\""));
            Assert.That(After("show GachaStart"), Does.Contain("GachaStart/text/label3: \"みさえテンション 1回 [ffd800]100pt[-]\""));
            var drew = Regex.Match(run.ServerLog, @"player 1 drew card ([12]) \(lv (\d) -> \d\) from bargain 11 for 100 points; 0 left");
            Assert.That(drew.Success, run.ServerLog);
            StringAssert.IsMatch(@"KindCosplay/(ExplainGet|ExplainCosplay): "".+(をゲットしたゾ！|にレベルアップ！)""", After("show KindCosplay"));
            string after = After("tap ButtonClose2");
            Assert.That(after, Does.Contain("BG/BtnNormal/Off/LabelPoint: \"あと100pt\""));
            Assert.That(after, Does.Contain("BG/BtnPremium/Off/LabelPoint: \"あと300pt\""));
            Assert.That(After("show Shortage"), Does.Contain("Shortage/string3: \"あと 300pt 足りないよ！\""));
            Assert.That(Regex.Matches(run.ServerLog, "POST bargain/gacha player=1 failed=0").Count, Is.EqualTo(1));
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", output);
            Assert.That(exit, Is.EqualTo(0), output);
        }
    }
}
