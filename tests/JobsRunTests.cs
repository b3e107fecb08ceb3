using System.Linq;
using System.Text.RegularExpressions;
using NUnit.Framework;

namespace Game.Tests
{
    /// <summary>
    /// The first-run tutorial and the solo run played as a player would: a new player
    /// registers, the tutorial run starts and is skipped, the Download scene leads to the Menu; then,
    /// against the same server, the player starts a run from the Menu, the runner (no ground to hold
    /// it) falls and the run ends, the result is registered and the result dialog leads back to the Menu;
    /// then a run in which the player keeps touching the screen, so that the runner jumps.
    /// </summary>
    [TestFixture]
    public class JobsRunTests
    {
        JobRun run;
        string tutorial, solo, jump;
        int tutorialExit, soloExit, jumpExit;

        const string TutorialScript = @"
wait scene Tutorial
wait object supporterViewTransform/TextBG/Text
tap ButtonSkip
wait scene Download
wait scene Menu
wait log friend/Inquiry
";

        const string SoloScript = @"
wait scene Menu
wait log friend/Inquiry
" + MenuScripts.Notice + @"
wait 2
show
" + MenuScripts.StartRun + @"
wait scene Game
wait log run/run_finish
wait object Result(Clone)
tap Result(Clone)/Button1 ResultController.OnClickButton1
wait scene Menu
wait log friend/Inquiry
wait 1
show
";

        // A touch every half second from the run's loading on, until well after it has started.
        static readonly string JumpScript = @"
wait scene Menu
wait log friend/Inquiry
wait 1
" + MenuScripts.StartRun + @"
wait scene Game
wait log user/get_effects
" + string.Concat(Enumerable.Repeat("touch\nwait 0.5\n", 40)) + @"
wait object Result(Clone)
tap Result(Clone)/Button1 ResultController.OnClickButton1
wait scene Menu
";

        [OneTimeSetUp]
        public void PlayTutorialThenRun()
        {
            run = new JobRun();
            tutorialExit = run.Play(JobsTests.NewPlayerScript + TutorialScript, out tutorial);
            soloExit = run.Play(SoloScript, out solo);
            jumpExit = run.Play(JumpScript, out jump);
        }

        [OneTimeTearDown]
        public void StopServer()
        {
            run.Dispose();
        }

        // After registration the tutorial run loads and starts (its helper view comes up) without
        // run/start or a result; Skip goes to Download, which caches the bundles and goes on to the Menu.
        [Test]
        public void Tutorial_RunsThenSkipGoesThroughDownloadToMenu()
        {
            string part = tutorial.Substring(tutorial.IndexOf("[Scene] Loading Tutorial"));
            StringAssert.IsMatch(@"(?s)master/loading_announce_list.*> tap ButtonSkip\s*\n\[Player\] tapped .*\[Scene\] Loading Download.*GET \S+/bg1\.android\.unity3d\?v=1&p=l -> 200.*\[Scene\] Loading Menu.*user/login_check.*friend/Inquiry", part);
            Assert.That(part, Does.Not.Contain("run/start").And.Not.Contain("run/run_finish").And.Not.Contain("[Exception]"));
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", tutorial);
            Assert.That(tutorialExit, Is.EqualTo(0), tutorial);
        }

        // The run costs one HP, the runner falls and the run ends; score, distance, exp and
        // medals are registered once with the run's key, and the result dialog leads back to the Menu,
        // which shows them.
        [Test]
        public void SoloRun_EndsAndRegistersResultThenMenu()
        {
            StringAssert.IsMatch(@"(?s)user/check_over_date.*\[Scene\] Loading Game.*run/start\?.*user/get_effects\?.*run/run_finish\?player_id=1 -> 200.*> tap Result\(Clone\)/Button1.*\[Scene\] Loading Menu.*user/login_check", solo);
            Assert.That(run.ServerLog, Does.Contain("run started player 1: hp 4"));
            var finish = Regex.Match(run.ServerLog, @"run finished player 1: point (\d+) distance (\d+) exp \+(\d+) medal \+(\d+)");
            Assert.That(finish.Success, run.ServerLog);
            Assert.That(int.Parse(finish.Groups[2].Value), Is.GreaterThan(0));
            Assert.That(int.Parse(finish.Groups[4].Value), Is.GreaterThan(0));
            // Back in the Menu: the medals before the run plus the run's, the high score in the ranking.
            var medals = Regex.Matches(solo, @"LabelMedal: ""(\d+)""");
            Assert.That(medals.Count, Is.EqualTo(2), solo);
            Assert.That(int.Parse(medals[1].Groups[1].Value), Is.EqualTo(int.Parse(medals[0].Groups[1].Value) + int.Parse(finish.Groups[4].Value)));
            Assert.That(solo, Does.Contain("/HighPoint: \"" + finish.Groups[1].Value + "\""));
            StringAssert.IsMatch(@"POST run/run_finish player=1 failed=0", run.ServerLog);
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", solo);
            Assert.That(soloExit, Is.EqualTo(0), solo);
        }

        // A touch is the runner's jump, which keeps it up longer, so the run goes further.
        [Test]
        public void SoloRun_TouchesJumpAndGoFurther()
        {
            var distances = Regex.Matches(run.ServerLog, @"run finished player 1: point \d+ distance (\d+)");
            Assert.That(distances.Count, Is.EqualTo(2), run.ServerLog);
            Assert.That(int.Parse(distances[1].Groups[1].Value), Is.GreaterThan(2 * int.Parse(distances[0].Groups[1].Value)), run.ServerLog);
            Assert.That(jumpExit, Is.EqualTo(0), jump);
        }
    }
}
