using System.Text.RegularExpressions;
using NUnit.Framework;

namespace Game.Tests
{
    // From the Options dialog after a solo run: Help opens and closes, the play log
    // shows the run's record, Buy the coins, each links on to the next, and Tutorial replays the run
    // tutorial (the battle is on, so SelectTutorial asks which tutorial first: the normal run's); then
    // the coin store's legal notices.
    [TestFixture]
    public class OptionDialogsJobTests
    {
        JobRun run;
        string output;
        int exit;

        const string Script = MenuScripts.FirstMenu + MenuScripts.StartRun + @"
wait scene Game
wait log run/run_finish
wait object Result(Clone)
tap Result(Clone)/Button1 ResultController.OnClickButton1
wait scene Menu
wait log friend/Inquiry
wait 3
tap PanelLeft/GridMenu/ButtonOption MenuController.OnClickOption
wait object DialogChild/ButtonL10n
tap DialogChild/ButtonHelp Option.OnClickHelpButton
wait 1
show DialogChild
tap DialogChild/ButtonClose Help.OnClickClose
wait 1
tap DialogChild/ButtonLog Option.OnClickLogButton
wait 1
show DialogChild
tap DialogChild/ButtonBuy Log.OnClickBuyButton
wait 1
show DialogChild
tap DialogChild/ButtonOption Buy.OnClickOptionButton
wait object DialogChild/ButtonL10n
show DialogChild
tap DialogChild/ButtonTutorial Option.OnClickTutorialButton
wait 1
show DialogChild
tap DialogChild/PanelDialog(Clone)/DialogChild/ButtonBattleRun SelectTutorial.OnClickBattleRun
wait object DialogChild/PanelDialog(Clone)/DialogChild/closeBtn
show DialogChild
tap DialogChild/PanelDialog(Clone)/DialogChild/closeBtn BattleTutorialController.pushCloseBtn
wait 1
show DialogChild
tap DialogChild/PanelDialog(Clone)/DialogChild/ButtonBattleRun SelectTutorial.OnClickBattleRun
wait object DialogChild/PanelDialog(Clone)/DialogChild/closeBtn
tree DialogChild/PanelDialog(Clone)/DialogChild/tap
touch
touch
touch
touch
show DialogChild/PanelDialog(Clone)/DialogChild
tree DialogChild/PanelDialog(Clone)/DialogChild/tap
tap DialogChild/PanelDialog(Clone)/DialogChild/closeBtn BattleTutorialController.pushCloseBtn
wait 1
tap DialogChild/PanelDialog(Clone)/DialogChild/ButtonNormalRun SelectTutorial.OnClickNormalRun
wait scene Tutorial
wait object supporterViewTransform/TextBG/Text
tap ButtonSkip
wait scene Menu
wait log friend/Inquiry
wait 3
tap PanelTop/StatusGold/ButtonPay
wait object DialogChild/button1
tap DialogChild/ButtonLegal GoldShop.regal
wait log legal_funds.php
show DialogChild/PanelDialog(Clone)/DialogChild
tap DialogChild/PanelDialog(Clone)/DialogChild/Button2 Houritu.ChangeView
wait log legal_commerce.php
tap DialogChild/PanelDialog(Clone)/DialogChild/ButtonClose Houritu.OnClickClose
wait 1
show DialogChild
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

        // Help opens over Options and closes; Tutorial asks which tutorial (the battle is on): the
        // battle's opens over the choice and closes back to it, and opens again, where taps step its
        // panels to the fifth with the Bluetooth text; the normal run's loads the run tutorial, which
        // ends in the Menu.
        [Test]
        public void HelpAndTutorial()
        {
            StringAssert.IsMatch(@"(?s)> tap DialogChild/ButtonHelp.*/DialogChild/PanelDialog\(Clone\)/DialogChild \[Help\]\n.*> tap DialogChild/ButtonLog", output);
            var tutorials = Regex.Match(output, @"(?s)> tap [^\n]*/ButtonBattleRun (.*?)> tap [^\n]*/ButtonBattleRun (.*)> tap [^\n]*/ButtonNormalRun");
            string battle = tutorials.Groups[1].Value, again = tutorials.Groups[2].Value;
            StringAssert.IsMatch(@"(?s)PanelDialog\(Clone\)/DialogChild/PanelDialog\(Clone\)/DialogChild \[BattleTutorialController\]\n.*> tap [^\n]*/closeBtn .*\[SelectTutorial\]\n", battle);
            Assert.That(battle.Substring(battle.IndexOf("pushCloseBtn")), Does.Not.Contain("BattleTutorialController]"));
            StringAssert.IsMatch(@"(?s)^.*\n\s+tap \[BattleTutorialTap\]\n\s+Tutorial1\n(\S+ > touch\n){4}.*/label: ""みんなでランは[^\n]*BluetoothをON.*\n\s+tap \[BattleTutorialTap\]\n\s+Tutorial5\n.*pushCloseBtn", again);
            Assert.That(again.Substring(0, again.IndexOf("> touch")), Does.Not.Contain("Bluetooth"));
            StringAssert.IsMatch(@"(?s)> tap DialogChild/ButtonTutorial.*/DialogChild/PanelDialog\(Clone\)/DialogChild \[SelectTutorial\]\n.*> tap [^\n]*/ButtonNormalRun.*\[Scene\] Loading Tutorial.*> tap ButtonSkip.*\[Scene\] Loading Menu", output);
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", output);
            Assert.That(exit, Is.EqualTo(0), output);
        }

        // The play log shows the run just recorded (distance in tenths, plays, medals, high score)
        // and the player ID; Buy shows the paid and free coins; Buy leads back to Options; the coin
        // store's legal notices show both pages and close back to the store.
        [Test]
        public void LogAndBuy()
        {
            var finish = Regex.Match(run.ServerLog, @"run finished player 1: point (\d+) distance (\d+) exp \+\d+ medal \+(\d+)");
            Assert.That(finish.Success, run.ServerLog);
            int distance = int.Parse(finish.Groups[2].Value);
            string log = Regex.Match(output, @"(?s)> tap DialogChild/ButtonLog.*?\[Log\]").Value;
            foreach (var shown in new[] { "List1/MileageInteger: \"" + distance / 10, "List1/MileageDecimal: \"" + distance % 10, "List3/PlayCount: \"1\"",
                "List4/MedalAmount: \"" + finish.Groups[3].Value + "\"", "Record/RecordPoint: \"" + finish.Groups[1].Value + "\"", "List6/LabelCode: \"1\"" })
                Assert.That(log, Does.Contain(shown), log);
            StringAssert.IsMatch(@"(?s)> tap DialogChild/ButtonLegal.*LoadURL [^\n]*/legal_funds\.php.*DialogChild \[Houritu\].*> tap [^\n]*/Button2.*LoadURL [^\n]*/legal_commerce\.php.*> show DialogChild\n.*button1/label: ""10 gold""", output);
            StringAssert.IsMatch(@"(?s)> tap DialogChild/ButtonBuy.*Coin/PurchaseAmount: ""0"".*Coin/GiveAmount: ""10"".*\[Buy TapjoyOfferWall\].*> tap DialogChild/ButtonOption.*/DialogChild \[Option\]\s+\[Player\] > tap DialogChild/ButtonTutorial", output);
        }
    }

    // The player switches to Spanish from Options; the game restarts from Title in Spanish (the
    // server's dictionary for it), then switches back to English.
    [TestFixture]
    public class LanguageJobTests
    {
        JobRun run;
        string output;
        int exit;

        const string Switch = @"
tap PanelLeft/GridMenu/ButtonOption MenuController.OnClickOption
wait object DialogChild/ButtonL10n
show DialogChild/ButtonL10n/Version
tap DialogChild/ButtonL10n/langButton
wait object BG/LanguageButton/{0}
tap BG/LanguageButton/{0}
wait object BG/ButtonOk
show DialogChild
tap BG/ButtonOk
wait log Loading Title
wait scene Menu
wait log friend/Inquiry
wait 3
";

        [OneTimeSetUp]
        public void Play()
        {
            run = new JobRun();
            run.Register();
            exit = run.Play(MenuScripts.FirstMenu + Switch.Replace("{0}", "EspanolBtn") + Switch.Replace("{0}", "EnglishBtn") + @"
tap PanelLeft/GridMenu/ButtonOption MenuController.OnClickOption
wait object DialogChild/ButtonL10n
show DialogChild/ButtonL10n/Version
", out output);
        }

        [OneTimeTearDown]
        public void Stop() { run.Dispose(); }

        [Test]
        public void SwitchToSpanishAndBack()
        {
            StringAssert.IsMatch(@"(?s)caption: ""Current version:"".*> tap BG/LanguageButton/EspanolBtn.*innerBG/Label: ""\*¡Dale a .*> tap BG/ButtonOk.*\[Scene\] Loading Title.*user/login\?.*\[Scene\] Loading Menu"
                + @".*caption: ""Versión actual:"".*> tap BG/LanguageButton/EnglishBtn.*innerBG/Label: ""\*Tap .*\[Scene\] Loading Title.*caption: ""Current version:""", output);
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", output);
            Assert.That(exit, Is.EqualTo(0), output);
        }
    }

    // With two devices against one server: Shin's device shows a migration code; on Masao's
    // device a wrong code is refused, Shin's code shows Shin and takes the data over, and the game
    // restarts as Shin; Shin's old device is then refused and starts as a new device.
    [TestFixture]
    public class DataMigrationJobTests
    {
        JobRun run;
        string code, output, entering, old;
        int outputExit, enteringExit, oldExit;

        const string Migration = MenuScripts.FirstMenu + @"
tap PanelLeft/GridMenu/ButtonOption MenuController.OnClickOption
wait object DialogChild/ButtonL10n
tap DialogChild/ButtonL10n/migraButton
wait object BG/inner/Btn/OutputButton
";

        const string Output = Migration + @"
tap BG/inner/Btn/OutputButton
wait log option/get_authorization_code
wait 1
show DialogChild
";

        const string Enter = Migration + @"
tap BG/inner/Btn/InputButton
wait object BG/inner/Code/Input
type BG/inner/Code/Input 12345678
tap BG/Btn/BtnOK
wait log option/enter_authorization_code
wait 1
show DialogChild
tap BG/BtnOK
wait 1
tap BG/inner/Btn/InputButton
wait object BG/inner/Code/Input
type BG/inner/Code/Input {0}
tap BG/Btn/BtnOK
wait log option/enter_authorization_code
wait 1
show DialogChild
tap BG/Btn/BtnOK
wait log Loading Title
wait scene Menu
wait log friend/Inquiry
wait 1
show PanelMenu/ViewCharacter
";

        const string Old = @"
wait log language/get_language_data
wait object DialogChild
show DialogChild
tap DialogChild/ButtonClose
wait scene UserRegist
";

        [OneTimeSetUp]
        public void Play()
        {
            run = new JobRun();
            run.Register();
            run.Register("Masao", run.SecondDevice);
            outputExit = run.Play(Output, out output);
            code = Regex.Match(output, @"Code/LabelCode: ""(\d{8})""").Groups[1].Value;
            enteringExit = run.Play(Enter.Replace("{0}", code), out entering, run.SecondDevice);
            oldExit = run.Play(Old, out old);
        }

        [OneTimeTearDown]
        public void Stop() { run.Dispose(); }

        // The code is Shin's for a day.
        [Test]
        public void CodeIsShown()
        {
            Assert.That(run.ServerLog, Does.Contain("player 1 migration code " + code));
            StringAssert.IsMatch(@"Time/Label: ""あと (1日0時間|23時間59分) 有効""", output);
            Assert.That(outputExit, Is.EqualTo(0), output);
        }

        // A wrong code is refused with the game's message; Shin's code shows Shin and moves Shin to
        // Masao's device, which logs in as Shin.
        [Test]
        public void CodeMovesDataToOtherDevice()
        {
            StringAssert.IsMatch(@"(?s)> type BG/inner/Code/Input 12345678.*Label1: ""そのひきつぎコードは存在しないか、.*\[DataMigrationFalse\]", entering);
            StringAssert.IsMatch(@"(?s)> type BG/inner/Code/Input \d{8}.*Label1: ""このデータをひきつぎますか？"".*friendListObj\(Clone\)/Nickname: ""Shin"".*\[DataMigrationResult\]", entering);
            StringAssert.IsMatch(@"(?s)option/enter_authorization_code player=2 failed=32211.*option/enter_authorization_code player=2 failed=0.*player 1 moved to another device.*option/transfer_user player=2 failed=0.*user/login player=1 failed=0", run.ServerLog);
            StringAssert.IsMatch(@"(?s)option/transfer_user.*\[Scene\] Loading Title.*\[Scene\] Loading Menu.*LabelUserName: ""Shin""", entering);
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", entering);
            Assert.That(enteringExit, Is.EqualTo(0), entering);
        }

        // The old device is refused (failed 10) with the error dialog, whose button leads back to
        // Title; it forgets its player and goes to registration.
        [Test]
        public void OldDeviceIsRefused()
        {
            StringAssert.IsMatch(@"(?s)ErrorCodeTitle: ""Error code:"".*DialogChild/ErrorCode: ""10"".*\[ErrorExit\].*> tap DialogChild/ButtonClose.*\[Scene\] Loading Title", old);
            StringAssert.IsMatch(@"(?s)player 1 moved to another device.*language/get_language_data player=1 failed=10.*user/get_login_strat_data player=0 failed=4", run.ServerLog);
            StringAssert.IsMatch(@"end: scene UserRegist, .* 0 errors", old);
            Assert.That(oldExit, Is.EqualTo(0), old);
        }
    }

    // In a debug build: the Menu keeps its debug link, the debug menu adds 10000 medals on the
    // server (debug/update) and the game restarts with them; a pattern the server refuses shows the
    // error dialog. One exp short of the next rank (update_level_next_eve), a run raises the
    // level and its rank-up dialog goes on to the Menu.
    [TestFixture]
    public class DebugMenuJobTests
    {
        JobRun run;
        string output;
        int exit;

        const string Script = MenuScripts.FirstMenu + @"
show PanelTop/StatusGold
tap PanelMenu/DebugLink
wait object DialogChild/Medal/Button5
tap DialogChild/Medal/Button5
wait log Loading Title
wait scene Menu
wait log friend/Inquiry
wait 1
show PanelTop/StatusGold
tap PanelMenu/DebugLink
wait object DialogChild/BG/Page4
tap DialogChild/BG/Page4
wait 1
type GalaxyPointAll/Input 5
tap GalaxyPointAll/Update
wait log debug/update
wait object DialogChild/ButtonRetry
show DialogChild/PanelDialog(Clone)
tap DialogChild/ButtonRetry
wait 1
show DialogChild
type GalaxyPointSelf/Input 7
tap GalaxyPointSelf/Update
wait log Loading Title
wait scene Menu
wait log friend/Inquiry
wait 1
tap PanelMenu/DebugLink
wait object DialogChild/Level/Button2
tap DialogChild/Level/Button2
wait log Loading Title
wait scene Menu
wait log friend/Inquiry
wait 1
" + MenuScripts.StartRun + @"
wait object Result(Clone)
tap Result(Clone)/Button1 ResultController.OnClickButton1
wait object rankUpModalName/level/flash
show rankUpModalName
tap rankUpModalName/Button1
wait scene Menu
wait log friend/Inquiry
show PanelTop/StatusGold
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

        [Test]
        public void AddsMedals()
        {
            StringAssert.IsMatch(@"(?s)LabelMedal: ""1000"".*> tap DialogChild/Medal/Button5.*debug/update\?player_id=1 -> 200.*\[Scene\] Loading Title.*\[Scene\] Loading Menu.*LabelMedal: ""11000""", output);
            Assert.That(run.ServerLog, Does.Contain("debug add_medal_plus_10000 player 1: level 1 hp 5 medal 11000"));
            // A refused pattern (the community total is computed) shows the error dialog with its code;
            // its retry closes it and the menu's next request goes through.
            StringAssert.IsMatch(@"(?s)> show DialogChild/PanelDialog\(Clone\)\s+.*ErrorCodeTitle: ""Error code:"".*DialogChild/ErrorCode: ""1"".*\[ErrorApiFaild\]\s+\S+ > tap DialogChild/ButtonRetry", output);
            StringAssert.IsMatch(@"> show DialogChild\r?\n.* shows \(scene Menu\):\r?\n\s+dialog .*\[Debug4Controller\]\r?\n.*> type", output);
            StringAssert.IsMatch(@"POST debug/update player=1 failed=1\s+debug update_galaxy_point_self player 1.*\s+POST debug/update player=1 failed=0", run.ServerLog);
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", output);
            Assert.That(exit, Is.EqualTo(0), output);
        }

        [Test]
        public void RankUpAfterARun()
        {
            var finish = Regex.Match(run.ServerLog, @"(?s)debug update_level_next_eve player 1: level 1 .*run finished player 1: .* medal \+(\d+), level 2");
            Assert.That(finish.Success, run.ServerLog);
            // the rank-up's medal is granted with the run's
            StringAssert.IsMatch(@"(?s)> tap rankUpModalName/Button1.*> show PanelTop/StatusGold.*LabelMedal: """ + (11000 + int.Parse(finish.Groups[1].Value) + 1) + @"""", output);
            StringAssert.IsMatch(@"(?s)> show rankUpModalName\s+.*list1/medalAmount: ""1"".*list3/rankBonus: ""1"".*level/levelNum: ""2"".*> tap rankUpModalName/Button1.*\[Scene\] Loading Menu", output);
        }
    }
}
