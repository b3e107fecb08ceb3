using System.IO;
using System.Text.RegularExpressions;
using NUnit.Framework;

namespace Game.Tests
{
    /// <summary>
    /// The Menu's opening pop-ups run as a new player sees them (server stand-in and Player, see
    /// JobsTests): the notice, cut in as the Menu opens and listed again in Options > Info; the
    /// newcomer bonus before the login bonus, and the weekday bonus in the top bar and on a run's result.
    /// </summary>
    [TestFixture]
    public class OpeningJobTests
    {
        JobRun run;
        string output;
        int exit;

        const string Script = @"
wait scene Menu
wait log friend/Inquiry
wait object DialogChild/BG/Button
show DialogChild
wait 1.5
tap DialogChild/BG/Button
wait object DialogChild/BonusList
show DialogChild
tap DialogChild/ButtonClose
wait object DialogChild/ButtonClose
show DialogChild
tap DialogChild/ButtonClose
wait 3
tree PanelTop/StatusLevel
show PanelRight/ViewItem
tap PanelLeft/GridMenu/ButtonOption MenuController.OnClickOption
wait object DialogChild/ButtonL10n
tap DialogChild/ButtonInfo Option.OnClickInfoButton
wait 1
show DialogChild
tap DialogChild/PanelDialog(Clone)/DialogChild/ButtonClose Info.CloseWithWebView
wait 1
tap DialogChild/ButtonClose Option.OnClickClose
wait 1
" + MenuScripts.StartRun + @"
wait scene Game
wait log run/run_finish
wait object Result(Clone)
show Result(Clone)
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

        // login_check hands the new player the notice, whose page the cut-in loads (and the device
        // remembers it shown); Options > Info loads the page of all notices.
        [Test]
        public void Notice_CutInAtMenuThenInInfo()
        {
            StringAssert.IsMatch(@"(?s)user/login_check.*WebViewObject: LoadURL http://127\.0\.0\.1:\d+/webview/notice\?id=1&lang=2\n.*dialog [^\n]*/DialogChild \[InfoCutin\]", output);
            StringAssert.IsMatch(@"(?s)> tap DialogChild/ButtonInfo.*WebViewObject: LoadURL http://127\.0\.0\.1:\d+/webview/notice\?lang=2\n.*dialog [^\n]*/DialogChild \[Info\]", output);
            StringAssert.IsMatch(@"""lastNoticeId"": \[\s*""s"",\s*""1""", File.ReadAllText(Path.Combine(run.DataPath, "PlayerPrefs.json")));
        }

        // Day 1 of the newcomer bonus (a rocket, into the items at once) shows before the login bonus;
        // today's weekday bonus lights the top bar's label and multiplies the run's result.
        [Test]
        public void NewcomerAndWeekdayBonus_ShownAndReceived()
        {
            StringAssert.IsMatch(@"(?s)DialogChild/BonusList/Item7/Num: ""1体"".*BonusList/Limit/Label: ""\d+月\d+日 0:00まで"".*Bonus/Today/Num: ""1こ"".*dialog [^\n]* \[NewcomerBonus\].*dialog [^\n]* \[LoginBonus\]", output);
            Assert.That(run.ServerLog, Does.Contain("player 1 Newcomer bonus day 1: 4001 x1"));
            Assert.That(output, Does.Contain("Item4001/Image/Feed/Label: \"4\""));   // the starter's 3 and today's
            StringAssert.IsMatch(@"\n\s+BonusLabel \[WeekdayBonusLabel\]", output);
            StringAssert.IsMatch(@"Result\(Clone\)/list[34]/WeekdayBonus/Rate: ""(1\.5|2)倍""", output);
            StringAssert.IsMatch(@"end: scene Game, .* 0 errors", output);
            Assert.That(exit, Is.EqualTo(0), output);
        }
    }

    /// <summary>
    /// As a new player: the Menu offers the starter set in place of the coin button; it is bought
    /// with the player's coins, the next set is then offered and refused for want of coins, and the
    /// coin store the refusal leads to shows the coin campaign.
    /// </summary>
    [TestFixture]
    public class StarterSetJobTests
    {
        JobRun run;
        string output;
        int exit;

        const string Script = MenuScripts.FirstMenu + @"
tap PanelLeft/ButtonRunSolo MenuController.OnClickToNext
wait 2
tap PanelRight/ViewShop/ButtonSet MenuController.OnClickSet
wait object DialogChild/Buy
tap DialogChild/Buy SetShop.OnClickBuy
wait object DialogChild/button2
show DialogChild
tap DialogChild/button2 SetBuyConfirm.OnClickButton2
wait log history/package_deal
wait 1
show
tap DialogChild/button1
wait 2
tap PanelRight/ViewShop/ButtonSet MenuController.OnClickSet
wait object DialogChild/Buy
tap DialogChild/Buy SetShop.OnClickBuy
wait 1
show DialogChild
tap DialogChild/button2 GoldShortage.OnClickButton2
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

        [Test]
        public void StarterSet_BoughtWithCoinsThenRefused_CoinStoreShowsCampaign()
        {
            // The first set, 8 of the player's 10 coins: 3000 medals, a card and rockets.
            StringAssert.IsMatch(@"(?s)LoadURL http://127\.0\.0\.1:\d+/package_deal\.php\?img_id=1&lang=2.*string1: ""きんのたま \[ffd800\]8\[-\]こで\\nStarter setを購入しますか？""", output);
            Assert.That(run.ServerLog, Does.Contain("player 1 bought package deal 1 for 8 coins"));
            string bought = Regex.Match(output, @"(?s)> wait log history/package_deal.*?> tap DialogChild/button1").Value;
            Assert.That(bought, Does.Contain("string1: \"Starter setを購入しました！\""));
            Assert.That(bought, Does.Contain("LabelGold: \"2\"").And.Contain("LabelMedal: \"4000\""));
            // The next set costs 30: the shop refuses it and offers the coin store, which shows the campaign.
            StringAssert.IsMatch(@"(?s)package_deal\.php\?img_id=2&lang=2.*string1: ""きんのたまが足りません。"".*dialog [^\n]* \[GoldShortage\]", output);
            Assert.That(run.ServerLog, Does.Not.Contain("bought package deal 2"));
            string store = output.Substring(output.LastIndexOf("> tap DialogChild/button2 GoldShortage"));
            StringAssert.IsMatch(@"(?s)Remaintime/Label: ""\d+(時間\d+|分).*button1/description: ""\(\+2こ\)"".*button2/description: ""\(\+15こ\)"".*\[GoldShop", store);
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", output);
            Assert.That(exit, Is.EqualTo(0), output);
        }
    }
}
