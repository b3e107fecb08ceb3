using System.Text.RegularExpressions;
using NUnit.Framework;

namespace Game.Tests
{
    /// <summary>
    /// J30 yell seats, J28 supporters' unlock and level-up and J29 the mutate revive, on one device
    /// as a player would: a new player releases a yell seat with coins, unlocks Chum with medals,
    /// levels it up and is refused the next level for want of medals; then runs twice: the first run
    /// ends as usual, in the second (near the high score) the fallen runner is offered to go on
    /// transformed for coins, the player pays, and back in the Menu is shown the transform mode.
    /// </summary>
    [TestFixture]
    public class JobsUnlockTests
    {
        JobRun run;
        string output;
        int exit;

        const string Script = MenuScripts.FirstMenu + @"
tap PanelRight/ViewYell/ButtonSeatList
wait 1
show DialogChild
tap DialogChild/BG/ButtonClose
wait 1
tap SeatLock/BtnGet2
wait 1
show DialogChild
tap DialogChild/BG/ButtonGet
wait 1
tap button2
wait log history/consume_coin_yell_seat
wait object DialogChild/button
show
tap DialogChild/button
wait 1
tap PanelLeft/GridMenu/Button1Otomo MenuController.OnClickOtomo
wait log user/supporter_condition
wait 3
show DialogChild
tap GridN/Supporter3/Locked/Lock_box
wait log master/otomo
wait 1
show DialogChild/PanelDialog(Clone)/DialogChild
tap BG/ButtonGetMedalOn
wait log history/consume_medal
wait log master/otomo
wait 1
tap BG/Button
wait log history/consume_medal
wait log master/otomo
wait 1
show DialogChild/PanelDialog(Clone)/DialogChild
tap BG/Button
wait 1
show DialogChild/PanelDialog(Clone)/DialogChild
tap DialogChild/button1 MedalShortage.CloseWindow
wait 1
tap DialogChild/BG/ButtonClose
wait 3
tap DialogChild/ButtonClose
wait 1
" + MenuScripts.StartRun + @"
wait scene Game
wait log run/run_finish
wait object Result(Clone)
tap Result(Clone)/Button1 ResultController.OnClickButton1
wait scene Menu
wait log friend/Inquiry
wait 3
" + MenuScripts.StartRun + @"
wait scene Game
wait object mutateModeModalName
wait 1
show
tap mutateModeModalName/BG/Inner/ButtonMutateGold
wait 1
show mutateNeedModalName
tap mutateNeedModalName/DialogChild/BG/ButtonOk
wait log history/mutate
wait log run/run_finish
wait object Result(Clone)
tap Result(Clone)/Button1 ResultController.OnClickButton1
wait scene Menu
wait log friend/Inquiry
wait object DialogChild/BG/ButtonGacha
tap DialogChild/BG/ButtonGacha
wait log user/info_get
wait 2
show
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

        // J30: the seat list shows the adults (one of three seats open); the third seat's release costs
        // 5 coins, paid on the server, and the Menu shows the release result with the seat open.
        [Test]
        public void YellSeats_SeatListThenReleaseWithCoins()
        {
            StringAssert.IsMatch(@"(?s)> tap PanelRight/ViewYell/ButtonSeatList.*LabelName: ""Hiroshi"".*Amount/Detail: ""1/3"".*\[OtonaList\]", output);
            StringAssert.IsMatch(@"(?s)> tap SeatLock/BtnGet2.*BG/ButtonGet/PriceLabel: ""5"".*LabelExplain: ""Add a third cheer seat\."".*\[YellReleaseDetail\]", output);
            var shown = Regex.Match(output, @"(?s)> wait object DialogChild/button\r?\n(.*?)> tap DialogChild/button\r?\n").Groups[1].Value;
            StringAssert.IsMatch(@"(?s)LabelGold: ""5"".*SeatLock/LabelLock: ""Second seat"".*\[YellReleaseResult\]", shown);
            Assert.That(shown, Does.Not.Contain("Third seat"));
            StringAssert.IsMatch(@"player 1 released yell seat 3 for 5 coins\s+POST history/consume_coin_yell_seat player=1 failed=0", run.ServerLog);
        }

        // J28: Chum (its condition met: Pal owned) is unlocked for 800 medals and levelled up for 100;
        // the next level (200) is refused with the medal shortage, nothing more is spent.
        [Test]
        public void Supporters_UnlockWithMedalsLevelUpThenShortOfMedals()
        {
            StringAssert.IsMatch(@"(?s)Amount/Detail: ""2/4"".*Supporter3/Locked/Lock_box/PriceLabel: ""800"".*Supporter4/Locked/Lock_box2/PriceLabel: ""500"".*\[Otomo\]", output);
            StringAssert.IsMatch(@"(?s)> tap GridN/Supporter3/Locked/Lock_box.*BG/Name: ""Chum"".*BG/ButtonGetMedalOn/PriceLabel: ""800"".*> tap BG/ButtonGetMedalOn", output);
            StringAssert.IsMatch(@"(?s)Effect1/Before: ""0\.06"".*BG/Button/PriceLabel: ""200"".*> tap BG/Button\r?\n.*\[MedalShortage\]", output);
            StringAssert.IsMatch(@"player 1 unlocked supporter 3 for 800 medals\s+POST history/consume_medal player=1 failed=0", run.ServerLog);
            StringAssert.IsMatch(@"player 1 levelled supporter 3 up to 2 for 100 medals\s+POST history/consume_medal player=1 failed=0", run.ServerLog);
            Assert.That(Regex.Matches(run.ServerLog, "POST history/consume_medal").Count, Is.EqualTo(2), run.ServerLog);
        }

        // J29: the first run ends without the revive; in the second, when the runner has fallen, it is
        // offered (5 coins of the 5 held); paying goes on with the run, which then ends and registers;
        // the Menu opens the transform mode's notice, whose prize draw refreshes the cards and plays the gacha.
        [Test]
        public void Mutate_PayToGoOnThenMenuShowsTransformMode()
        {
            var first = Regex.Match(output, @"(?s)> tap PanelRight/ButtonStart.*?> tap Result\(Clone\)/Button1").Value;
            StringAssert.IsMatch(@"(?s)run/start\?.*run/run_finish\?", first);
            Assert.That(first, Does.Not.Contain("mutateModeModalName").And.Not.Contain("history/mutate"));
            StringAssert.IsMatch(@"(?s)run/start\?.*> wait object mutateModeModalName.*ButtonMutateGold/Background/Amount/Label: ""5"".*GballAmount/Label: ""5""", output);
            StringAssert.IsMatch(@"(?s)> show mutateNeedModalName.*LabelMutate: "".*5.*\[MutateConfirm\].*history/mutate\?.*run/run_finish\?.*\[Scene\] Loading Menu.*user/login_check", output);
            StringAssert.IsMatch(@"(?s)> tap DialogChild/BG/ButtonGacha.*user/info_get.*LabelGold: ""0"".*\[InfoMutate\].*\[GachaAni\]", output);
            StringAssert.IsMatch(@"player 1 mutated in kind 0; 0 coins.*\s+POST history/mutate player=1 failed=0(?s).*run finished player 1.*player 1 got card 3 for opening the transform mode", run.ServerLog);
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", output);
            Assert.That(exit, Is.EqualTo(0), output);
        }
    }
}
