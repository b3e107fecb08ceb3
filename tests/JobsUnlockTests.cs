using System.Text.RegularExpressions;
using NUnit.Framework;

namespace Game.Tests
{
    /// <summary>
    /// Supporters' unlock and level-up and yell seats, on one device as a player would: a new
    /// player unlocks Chum with medals, levels it up and is refused the next level for want of medals;
    /// then buys the starter set with its coins, whose adult character opens the yell seats in the
    /// place of the items, and releases a yell seat with coins.
    /// </summary>
    [TestFixture]
    public class JobsUnlockTests
    {
        JobRun run;
        string output;
        int exit;

        const string Script = MenuScripts.FirstMenu + @"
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
tap PanelLeft/ButtonRunSolo MenuController.OnClickToNext
wait 2
tap PanelRight/ViewShop/ButtonSet MenuController.OnClickSet
wait object DialogChild/Buy
tap DialogChild/Buy SetShop.OnClickBuy
wait object DialogChild/button2
tap DialogChild/button2 SetBuyConfirm.OnClickButton2
wait log history/package_deal
wait 1
tap DialogChild/button1
wait 2
show PanelRight
tap PanelRight/ViewYell/ButtonSeatList
wait 1
show DialogChild
tap Grid/OtonaList.otonaStatusPrefab(Clone)/BtnYell
wait 1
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
tap SeatLock/BtnGet2
wait 1
tap DialogChild/BG/ButtonGet
wait 1
tap button2
wait 1
show DialogChild
tap DialogChild/button1 GoldShortage.CloseWindow
wait 1
tap DialogChild/PanelDialog(Clone)/DialogChild/button1
wait 1
tap DialogChild/BG/ButtonClose
wait 1
tap PanelRight/ButtonStart MenuController.OnClickToStart
wait scene Game
wait log run/run_finish
wait object Result(Clone)
tap Result(Clone)/Button1 ResultController.OnClickButton1
wait scene Menu
wait log friend/Inquiry
wait 1
tap PanelLeft/ButtonRunSolo MenuController.OnClickToNext
wait 2
show PanelRight/ViewYell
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

        // Chum (its condition met: Pal owned) is unlocked for 800 medals and levelled up for 100;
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

        // The starter set (8 of the 10 coins) brings Hiroshi, and the yell seats show in the place
        // of the items; the seat list shows the adults (one of three seats open) and seats Hiroshi; the
        // third seat's release costs the 2 coins left, paid on the server, and the Menu shows the release
        // result and no coins left; the second seat's release is then refused by the game's own
        // shortage check. After a run Hiroshi still sits on the seat.
        [Test]
        public void YellSeats_StarterSetOpensThemThenReleaseWithCoins()
        {
            var bought = Regex.Match(output, @"(?s)> show PanelRight\r?\n(.*?)> tap").Groups[1].Value;
            StringAssert.IsMatch(@"PanelRight/ViewYell/", bought);
            Assert.That(bought, Does.Not.Contain("ViewItem"));
            StringAssert.IsMatch(@"player 1 bought package deal 1 for 8 coins\s+POST history/package_deal player=1 failed=0", run.ServerLog);
            StringAssert.IsMatch(@"(?s)> tap PanelRight/ViewYell/ButtonSeatList.*LabelName: ""Hiroshi"".*Amount/Detail: ""1/3"".*\[OtonaList\]", output);
            StringAssert.IsMatch(@"(?s)> tap SeatLock/BtnGet2.*BG/ButtonGet/PriceLabel: ""2"".*LabelExplain: ""Add a third cheer seat\."".*\[YellReleaseDetail\]", output);
            var shown = Regex.Match(output, @"(?s)> wait object DialogChild/button\r?\n(.*?)> tap DialogChild/button\r?\n").Groups[1].Value;
            StringAssert.IsMatch(@"(?s)SeatLock/LabelLock: ""Second seat"".*\[YellReleaseResult\]", shown);
            Assert.That(shown, Does.Not.Contain("Third seat"));
            StringAssert.IsMatch(@"(?s)StatusGold/LabelGold: ""0"".*\[YellReleaseResult\]", shown);
            StringAssert.IsMatch(@"player 1 released yell seat 3 for 2 coins\s+POST history/consume_coin_yell_seat player=1 failed=0", run.ServerLog);
            StringAssert.IsMatch(@"(?s)> tap button2.*> tap button2\r?\n.*\[GoldShortage\]", output);
            Assert.That(Regex.Matches(run.ServerLog, "POST history/consume_coin_yell_seat").Count, Is.EqualTo(1), run.ServerLog);
            var after = output.Substring(output.LastIndexOf("> show PanelRight/ViewYell"));
            StringAssert.IsMatch(@"ViewYell/Grid/yellList\(Clone\)/SeatActive/LabelSkillName: ""Cheering""", after);
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", output);
            Assert.That(exit, Is.EqualTo(0), output);
        }
    }

    /// <summary>
    /// In a debug build: before the transform mode is open, the cosplay detail's transform button
    /// explains at which class it opens. The mode opens at the cheetah class, which no run here
    /// reaches, so the debug menu gives the player that high score; back in the Menu the transform
    /// mode's notice draws its prize, Ninja, the player's first mutate card, listed in its rarity's
    /// tab; the player chooses the equipped Runner as the mutate card with the cosplay detail's
    /// transform button, which equips Ninja in its place, and in the next run, in Ninja, the fallen
    /// runner is offered to go on transformed for coins, the player pays, and the run goes on; the
    /// Menu keeps both choices.
    /// </summary>
    [TestFixture]
    public class JobsMutateTests
    {
        JobRun run;
        string output;
        int exit;

        const string Script = MenuScripts.FirstMenu + @"
tap PanelLeft/GridMenu/Button1Cosplay MenuController.OnClickCosplay
wait 2
tap BG/Sort/SortRareR
wait 2
tap GridR/Cosplay2
wait 1
tap DialogChild/PanelDialog(Clone)/DialogChild/BG/ButtonTrans
wait 1
show DialogChild/PanelDialog(Clone)/DialogChild/PanelDialog(Clone)
tap DialogChild/PanelDialog(Clone)/DialogChild/PanelDialog(Clone)/DialogChild/BG/ButtonClose
wait 1
show DialogChild
tap DialogChild/PanelDialog(Clone)/DialogChild/BG/ButtonClose
wait 1
tap DialogChild/BG/ButtonClose
wait 1
tap PanelMenu/DebugLink
wait object DialogChild/BG/Page2
tap DialogChild/BG/Page2
wait 1
type Score/Input 100000
tap Score/Update
wait log Loading Title
wait scene Menu
wait log friend/Inquiry
wait object DialogChild/BG/ButtonGacha
show
tap DialogChild/BG/ButtonGacha
wait log user/info_get
wait 2
tap PanelDialog(Clone)/DialogChild/BG/TouchButton GachaAni.BoxJumpAniStart
tap PanelDialog(Clone)/DialogChild/BG/ToyBox_jump GachaAni.CardFlyOut
wait 1
tap PanelDialog(Clone)/DialogChild/BG GachaAni.ShowCard
wait 1
show DialogChild
tap PanelDialog(Clone)/DialogChild/BG/ButtonClose
wait 1
tap PanelLeft/GridMenu/Button1Cosplay MenuController.OnClickCosplay
wait 2
tap BG/Sort/SortRareSR
wait 2
show DialogChild
tap BG/Sort/SortRareN
wait 2
tap GridN/Cosplay1
wait 1
tap DialogChild/PanelDialog(Clone)/DialogChild/BG/ButtonTrans
wait 1
tap DialogChild/PanelDialog(Clone)/DialogChild/BG/ButtonClose
wait 1
tap DialogChild/BG/ButtonClose
wait 1
show ViewCharacter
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
wait 1
show PanelTop
show ViewCharacter
";

        [OneTimeSetUp]
        public void Play()
        {
            run = new JobRun { DebugBuild = true };
            run.Register();
            exit = run.Play(Script, out output);
        }

        [OneTimeTearDown]
        public void Stop() { run.Dispose(); }

        // Before the cheetah class the transform button explains it and closes; the cheetah class
        // opens the transform mode (InfoMutate, its prize Ninja, listed); with Runner as the mutate
        // card, Ninja equipped, the fallen runner is offered the revive (5 coins of the 10 held), pays,
        // and the run ends and registers; the Menu still shows Ninja.
        [Test]
        public void Mutate_TransformModeThenMutateCardThenPayToGoOn()
        {
            StringAssert.IsMatch(@"(?s)> tap \S+/BG/ButtonTrans.*BG/Label2: ""チータークラス"".*\[MutateDetail\]", output);
            var closed = Regex.Match(output, @"(?s)> show DialogChild\r?\n(.*?)> tap").Groups[1].Value;
            StringAssert.Contains("[CosplayDetail]", closed);
            Assert.That(closed, Does.Not.Contain("MutateDetail"));
            StringAssert.IsMatch(@"(?s)> wait object DialogChild/BG/ButtonGacha.*Ranking/Name: ""Cheetah"".*\[InfoMutate\]", output);
            StringAssert.IsMatch(@"(?s)> tap DialogChild/BG/ButtonGacha.*ExplainGet: ""Ninjaをゲットしたゾ！"".*\[GachaResult\]", output);
            StringAssert.IsMatch(@"(?s)> tap BG/Sort/SortRareSR.*GridSR/Cosplay3/NameFirst: ""Ninja"".*> tap BG/Sort/SortRareN", output);
            StringAssert.IsMatch(@"(?s)> tap GridN/Cosplay1.*ViewCharacter/LabelCharaName: ""Ninja"".*> tap PanelLeft/ButtonRunSolo", output);
            StringAssert.IsMatch(@"(?s)run/start\?.*> wait object mutateModeModalName.*ButtonMutateGold/Background/Amount/Label: ""5"".*GballAmount/Label: ""10""", output);
            StringAssert.IsMatch(@"(?s)> show mutateNeedModalName.*LabelMutate: "".*5.*\[MutateConfirm\].*history/mutate\?.*run/run_finish\?.*\[Scene\] Loading Menu.*LabelGold: ""5"".*ViewCharacter/LabelCharaName: ""Ninja""", output);
            StringAssert.IsMatch(@"(?s)player 1 got card 3 for opening the transform mode.*run started player 1: hp \d, card 3\s+player 1 may mutate into card 1.*player 1 mutated in kind 0; 5 coins.*\s+POST history/mutate player=1 failed=0.*run finished player 1", run.ServerLog);
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", output);
            Assert.That(exit, Is.EqualTo(0), output);
        }
    }
}
