using System.Text.RegularExpressions;
using NUnit.Framework;

namespace Game.Tests
{
    /// <summary>
    /// The Android back key (UNITY_PLATFORM=Android): in UserRegist it opens the quit dialog; in the
    /// lobby it goes back to the Menu; in the Menu it closes Options, then brings the right panel back,
    /// then opens the quit dialog, whose No closes it; in a run (the rocket's, so that the runner
    /// is still up) it pauses and, pressed again, resumes; back in the Menu it closes the next daily
    /// mission's notice, and at last the quit dialog's Yes ends the game. Off Android it does nothing.
    /// </summary>
    [TestFixture]
    public class BackKeyJobTests
    {
        JobRun run, desktop;
        string output, desktopOutput;
        int exit, desktopExit;

        static readonly string Register = JobsTests.NewPlayerScript.Replace("tap Kiyaku/BG/ButtonAgree\n", @"tap Kiyaku/BG/ButtonAgree
key Escape
wait 1
show
tap DialogChild/ButtonNo
wait 1
");

        const string Script = JobsBattleTests.ToLobby + @"
key Escape
wait scene Menu
wait log friend/Inquiry
wait 2
tap PanelLeft/GridMenu/ButtonOption MenuController.OnClickOption
wait object DialogChild/ButtonL10n
key Escape
wait 1
show PanelTop
tap PanelLeft/ButtonRunSolo MenuController.OnClickToNext
wait 2
key Escape
wait object PanelLeft/ButtonRunSolo
wait 1
key Escape
wait 1
show PanelTop
tap DialogChild/ButtonNo
wait 1
show PanelTop
tap PanelLeft/ButtonRunSolo MenuController.OnClickToNext
wait 2
tap PanelRight/ViewItem/GridItem/Item4001/Toggle
tap PanelRight/ButtonStart MenuController.OnClickToStart
wait scene Game
wait log user/get_effects
wait 17
key Escape
key Escape
wait object Result(Clone)
tap Result(Clone)/Button1 ResultController.OnClickButton1
wait object DailyMissionClear(Clone)
tap DailyMissionClear(Clone)/Button1 DailyMissionClearController.OnClickButton1
wait scene Menu
wait log friend/Inquiry
wait object DialogChild/next_l
key Escape
wait 2
key Escape
wait 1
tap DialogChild/ButtonYes
wait 1
";

        [OneTimeSetUp]
        public void Play()
        {
            run = new JobRun("UNITY_PLATFORM=Android");
            exit = run.Play(Register, out output);
            exit += run.Play(Script, out string menu);
            output += menu;
            desktop = new JobRun();
            desktopExit = desktop.Play(Register.Replace("tap DialogChild/ButtonNo\n", ""), out desktopOutput);
        }

        [OneTimeTearDown]
        public void Stop()
        {
            run.Dispose();
            desktop.Dispose();
        }

        [Test]
        public void BackKey_ClosesGoesBackPausesAndQuits()
        {
            StringAssert.IsMatch(@"(?s)\[Scene\] Loading UserRegist.*> key Escape.*DialogChild/Label: ""ゲームを終了しますか？""\s+dialog [^\n]*DialogChild \[Quit\].*> tap DialogChild/ButtonNo.*user/register", output);
            StringAssert.IsMatch(@"(?s)\[Scene\] Loading Session.*> key Escape\s+\[Scene\] Loading Menu.*> tap PanelLeft/GridMenu/ButtonOption", output);
            string menu = output.Substring(output.IndexOf("> tap PanelLeft/GridMenu/ButtonOption"));
            // Options closed, the left panel back, the quit dialog and closed again
            var shows = Regex.Matches(menu, @"(?s)> show PanelTop\n(.*?)\[Player\] >");
            Assert.That(shows.Count, Is.EqualTo(3), menu);
            Assert.That(shows[0].Groups[1].Value, Does.Not.Contain("[Option]"));
            Assert.That(shows[1].Groups[1].Value, Does.Contain("DialogChild [Quit]"));
            Assert.That(shows[2].Groups[1].Value, Does.Not.Contain("[Quit]"));
            StringAssert.IsMatch(@"(?s)> key Escape\s+\[Player\] > wait object PanelLeft/ButtonRunSolo\s+\[Player\] > wait 1\s+\[Player\] > key Escape", menu);
            // The run paused (its pause banner asked for) and resumed to its end
            StringAssert.IsMatch(@"(?s)\[Scene\] Loading Game.*> key Escape\n[^>]*no banner for YOUR_PAUSE_BANNER_AD_UNIT_ID[^>]*> key Escape\n.*run/run_finish", menu);
            StringAssert.IsMatch(@"(?s)> tap DialogChild/ButtonYes\n.*\[Application\] Quit\s*$", menu);
            Assert.That(exit, Is.EqualTo(0), output);
            // Off Android the key opens nothing.
            StringAssert.Contains("> key Escape", desktopOutput);
            Assert.That(desktopOutput, Does.Not.Contain("[Quit]").And.Not.Contain("ゲームを終了しますか"));
            Assert.That(desktopExit, Is.EqualTo(0), desktopOutput);
        }
    }
}
