using System;
using System.Text.RegularExpressions;
using System.Threading;
using NUnit.Framework;

namespace Game.Tests
{
    /// <summary>
    /// With the marathon on (GAME_SERVER_EVENTS=marathon), two players in turn enter it from the
    /// Menu's marathon tab and run; each sees its new best and today's challenge reward, and back in
    /// the Menu its distance and its rank among the two. The marathon opens as the server starts and
    /// lasts an hour (GAME_SERVER_MARATHON), whatever the date. Then, in a debug build, the second
    /// player spends its bags in runs from the Menu; the marathon's Start shows the bag shortage, whose
    /// OK opens the uGUI bag shop with its tabs, a bag is bought and Start runs.
    /// </summary>
    [TestFixture]
    public class MarathonJobTests
    {
        JobRun run;
        string first, output, menu, bags;
        int exit, bagExit;

        const string RunScript = MenuScripts.FirstMenu + @"
show ViewMarathon
tap ViewMarathon/MenuMarathon(Clone)/buttonMarathon
wait scene Marathon
wait 3
show
tap canvasStartRun(Clone)/buttonStartRun
wait scene Game
wait log run/run_finish
wait object Result(Clone)
tap Result(Clone)/Button1 ResultController.OnClickButton1
wait object MarathonResult(Clone)
show MarathonResult(Clone)
tap MarathonResult(Clone)/Button1 MarathonResult.OnClickButton1
wait object MarathonDailyChallenge(Clone)
show MarathonDailyChallenge(Clone)
";

        // Back in the Marathon scene: the ranking (the player's row first) and the rewards by rank, each closed;
        // then the scene's back button to the Menu.
        const string MenuScript = @"
wait scene Menu
wait log friend/Inquiry
wait 2
show ViewMarathon
tap ViewMarathon/MenuMarathon(Clone)/buttonMarathon
wait scene Marathon
wait object canvasMainRanking(Clone)/buttonRanking
tap canvasMainRanking(Clone)/buttonRanking
wait object ModalMarathonRanking/scrollContentRanking/rankingRanker(Clone)
wait 0.5
show ModalMarathonRanking
tap ModalMarathonRanking/buttonClose
tap canvasMainRanking(Clone)/buttonReward
wait object ModalMarathonReward/scrollContentRanking/rewardRankingGroup(Clone)
show ModalMarathonReward
tap ModalMarathonReward/buttonClose
wait 1
show
tap Canvas/ButtonBack
wait scene Menu
";

        // A solo run from the Menu that ends in the Menu (in a debug build, the marathon's best and the
        // high score set far beyond a run's first, so that no run is a new best or moves the player up in
        // its league room, whose dialogs would show).
        const string MenuRun = MenuScripts.StartRun + @"
wait scene Game
wait log run/run_finish
wait object Result(Clone)
tap Result(Clone)/Button1 ResultController.OnClickButton1
";

        const string ToMenu = @"
wait scene Menu
wait log friend/Inquiry
wait 1
";

        // The player's four bags left spent (the last run's video offer declined), the marathon's Start
        // shows the bag shortage, whose OK opens the bag shop with its tabs; a bag is bought, and Start runs.
        const string BagShopScript = ToMenu + @"
tap PanelMenu/DebugLink
wait object DialogChild/BG/Page4
tap DialogChild/BG/Page4
wait 1
type MarathonUpdateDistance/Input 100000
tap MarathonUpdateDistance/Update
wait log Loading Title
" + ToMenu + @"
tap PanelMenu/DebugLink
wait object DialogChild/BG/Page2
tap DialogChild/BG/Page2
wait 1
type Score/Input 1000
tap Score/Update
wait log Loading Title
" + ToMenu + MenuRun + ToMenu + MenuRun + ToMenu + MenuRun + ToMenu + MenuRun + @"
wait log video/run_watch_info
wait 0.5
tap VideoAds(Clone)/BG/ButtonClose
" + ToMenu + @"
wait 2
tap ViewMarathon/MenuMarathon(Clone)/buttonMarathon
wait scene Marathon
wait 3
tap canvasStartRun(Clone)/buttonStartRun
wait object ModalItemShortage
wait 0.5
show ModalItemShortage
tap ModalItemShortage/buttonOk
wait object ModalItemShopBagWithTab
wait 1
tap changerMedal
wait object ModalItemShopMedalWithTab
wait 1
show ModalItemShopMedalWithTab
tap changerBag
wait object ModalItemShopBagWithTab
wait 1
show ModalItemShopBagWithTab
tap shopBag/Button1
" + ShopJobTests.Buy + @"
tap canvasStartRun(Clone)/buttonStartRun
wait scene Game
wait log run/start
";

        [OneTimeSetUp]
        public void Play()
        {
            run = new JobRun("GAME_SERVER_EVENTS=marathon", "GAME_SERVER_MARATHON=3600");
            run.Register("Masao", run.SecondDevice);
            Assert.That(run.Play(RunScript, out first, run.SecondDevice), Is.EqualTo(0), first);
            run.Register();
            exit = run.Play(RunScript, out output) + run.Play(MenuScript, out menu);
            run.DebugBuild = true;
            bagExit = run.Play(BagShopScript, out bags);
        }

        [OneTimeTearDown]
        public void Stop() { run.Dispose(); }

        [Test]
        public void Marathon_RunRegistersDistanceAndRank()
        {
            StringAssert.IsMatch(@"MenuMarathon\(Clone\)/textEventTitle: ""Kasukabe Marathon \d+/\d+\(.\)\d+:\d\dまで""", output);
            StringAssert.IsMatch(@"(?s)MenuMarathon\(Clone\)/textRankingNo: ""ランキング外"".*\[Scene\] Loading Marathon.*scene/marathon/start\?.*canvasMainRanking\(Clone\)/textDailyChallengeNextReward: "".*10m.*Medal 50枚.*> tap canvasStartRun\(Clone\)/buttonStartRun\s+\S+ tapped.*scene/marathon/end\?.*\[Scene\] Loading Game", output);
            var finish = Regex.Match(run.ServerLog, @"marathon player 2: distance (\d+), best \1, rank ([12]), 1 daily challenges cleared");
            Assert.That(finish.Success, run.ServerLog);
            StringAssert.Contains("marathon player 1: distance", run.ServerLog);
            string distance = finish.Groups[1].Value;
            StringAssert.IsMatch(@"(?s)PreviousMaxDistance: ""0m"".*CurrentMaxDistance: """ + distance + @"m"".*TodaysMaxDistance: """ + distance + @"m"".*RewardList_0/Distance: ""10m"".*RewardList_0/Amount: ""50枚""", output);
            StringAssert.Contains("textMaxDistance: \"" + distance + "m\"", menu);
            StringAssert.Contains("textRankingNo: \"" + finish.Groups[2].Value + "位\"", menu);
            StringAssert.Contains("textDailyChallengeNextReward: \"[ffd605]1,000m[-]", menu);
            StringAssert.IsMatch(@"(?s)\[Scene\] Loading Marathon.*> tap Canvas/ButtonBack\s+\S+ tapped Canvas/ButtonBack\s+\[Scene\] Loading Menu", menu);   // the back button
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", menu);
            Assert.That(exit, Is.EqualTo(0), output + menu);
        }

        [Test]
        public void Marathon_BagShortageOpensBagShopThenRuns()
        {
            StringAssert.IsMatch(@"(?s)> tap canvasStartRun\(Clone\)/buttonStartRun.*ModalItemShortage/textShortage: ""バッグが足りません。"".*ModalItemShopMedalWithTab.*TextBuyCount: ""100枚"".*> show ModalItemShopBagWithTab\s+\S+ shows \(scene Marathon\):\s+\S+/shopBag/Button1/\S*TextPrice: ""1""\s+\S+/shopBag/Button1/TextBuyCount: ""1こ""", bags);
            StringAssert.Contains("ModalItemBuyComplete/textResult: \"バッグ <color=#ffd800>1</color>こを購入しました！\"", bags);
            StringAssert.IsMatch(@"(?s)run started player 2: hp 0,.*player 2 bought coin item 2001: 1 bags for 1 coins.*scene/marathon/end player=2 failed=0.*run started player 2: hp 0,", run.ServerLog);
            StringAssert.IsMatch(@"end: scene Game, .* 0 errors", bags);
            Assert.That(bagExit, Is.EqualTo(0), bags);
        }

        // The ranking shows the player's row (the group above it to be reached, or the top group),
        // then the two runners; the rewards show the player's rank and each group's reward; both close.
        [Test]
        public void Marathon_RankingAndRewards()
        {
            var finish = Regex.Match(run.ServerLog, @"marathon player 2: distance (\d+), best \1, rank ([12])");
            Assert.That(finish.Success, run.ServerLog);
            string row = @"rankingRanker\(Clone\)/textNickname: ""Shin""\s+\S+/rankingRanker\(Clone\)/textDistance: """ + finish.Groups[1].Value + @"m""";
            string border = finish.Groups[2].Value == "1" ? "現在のさいこうグループだゾ！" : "1位 " + Regex.Match(first, @"CurrentMaxDistance: ""(\d+)m""").Groups[1].Value + "mをこえよう！";
            StringAssert.IsMatch(@"(?s)> show ModalMarathonRanking.*rankingGroupBorder\(Clone\)/textNextBorder: """ + border + @""".*" + row + @".*(Masao.*" + row + "|" + row + ".*Masao)", menu);
            StringAssert.IsMatch(@"(?s)> show ModalMarathonReward.*rewardOwnerRanking\(Clone\)/textOwnerRanking: """ + finish.Groups[2].Value + @"位"".*textItemNum: ""10"".*textRanking: ""1位"".*textItemNum: ""1000"".*textRanking: ""2〜10位"".*textItemNum: ""300"".*textRanking: ""11位〜""", menu);
            Assert.That(Regex.Match(menu, @"(?s)> show\n.*").Value, Does.Not.Contain("modal "));
        }
    }

    /// <summary>
    /// With marathons of a few seconds (GAME_SERVER_MARATHON): a player's run counts while the
    /// marathon is open; once it has ended, the Menu and the Marathon scene show its aggregate board,
    /// then its result with the player's final rank, and the group reward is in the present box.
    /// </summary>
    [TestFixture]
    public class MarathonResultJobTests
    {
        const int PhaseSeconds = 10;
        JobRun run;
        string first, aggregate, result;
        int exit;

        const string RunScript = MenuScripts.FirstMenu + MenuScripts.StartRun + @"
wait scene Game
wait log run/run_finish
";

        const string PhaseScript = @"
wait scene Menu
wait log friend/Inquiry
wait 2
show ViewMarathon
tap PanelLeft/GridMenu/Button3Present MenuController.OnClickPresent
wait object ButtonReceive
show DialogChild
tap DialogChild/ButtonClose InBoxPresent.OnClickClose
wait 1
tap ViewMarathon/MenuMarathon(Clone)/buttonMarathon
wait scene Marathon
wait 3
show canvasMainRanking(Clone)
";

        [OneTimeSetUp]
        public void Play()
        {
            var start = DateTime.Now;   // the server's first marathon opens as it starts, a moment later
            run = new JobRun("GAME_SERVER_EVENTS=marathon", "GAME_SERVER_MARATHON=" + PhaseSeconds);
            run.Register();
            exit = run.Play(RunScript, out first);
            SleepUntil(start.AddSeconds(PhaseSeconds + 2));
            exit += run.Play(PhaseScript, out aggregate);
            SleepUntil(start.AddSeconds(2 * PhaseSeconds + 2));
            exit += run.Play(PhaseScript, out result);
        }

        static void SleepUntil(DateTime t) { if (t > DateTime.Now) Thread.Sleep(t - DateTime.Now); }

        [OneTimeTearDown]
        public void Stop() { run.Dispose(); }

        [Test]
        public void Marathon_AggregateThenResultAndReward()
        {
            var finish = Regex.Match(run.ServerLog, @"marathon player 1: distance (\d+), best \1, rank 1");
            Assert.That(finish.Success, run.ServerLog);
            string distance = finish.Groups[1].Value;
            StringAssert.IsMatch(@"(?s)MenuMarathon\(Clone\)/textAggregateMaxDistance: """ + distance + @"m"".*MenuMarathon\(Clone\)/textRankingNo: ""集計中"".*canvasMainRanking\(Clone\)/textRankingNo: ""集計中""", aggregate);
            StringAssert.DoesNotContain("Marathon rank", aggregate);
            StringAssert.Contains("marathon result player 1: rank 1 of 1, group 1, 1 rewards", run.ServerLog);
            StringAssert.IsMatch(@"(?s)MenuMarathon\(Clone\)/textResultMaxDistance: """ + distance + @"m"".*MenuMarathon\(Clone\)/textRankingNo: ""1位"".*presentListPrefab\(Clone\)/Label1: ""Marathon rank 1""\s+[^\n]*/Label2: ""Gold 10こ"".*canvasMainRanking\(Clone\)/textRankingNo: ""1位""", result);
            StringAssert.IsMatch(@"end: scene Marathon, .* 0 errors", aggregate);
            StringAssert.IsMatch(@"end: scene Marathon, .* 0 errors", result);
            Assert.That(exit, Is.EqualTo(0), first + aggregate + result);
        }
    }

    /// <summary>
    /// With event missions on (GAME_SERVER_EVENTS=event_mission), a new player sees the month's
    /// bingo sheets in place of the daily missions, runs, sees the mission the run cleared and the
    /// counts by mission type, and back in the Menu one mission fewer open. A second run completes every
    /// bingo and opens the extra challenge, which a third run clears.
    /// </summary>
    [TestFixture]
    public class EventMissionJobTests
    {
        JobRun run;
        string output;
        int exit;

        // A solo run from the Menu to its event-mission clear screen.
        const string RunToClear = MenuScripts.StartRun + @"
wait scene Game
wait log run/run_finish
wait object Result(Clone)
tap Result(Clone)/Button1 ResultController.OnClickButton1
wait object EventMissionClear(Clone)
show EventMissionClear(Clone)
";

        const string BackToMenu = @"
tap EventMissionClear(Clone)/Button1 EventMissionClearController.OnClickButton1
wait scene Menu
wait log friend/Inquiry
wait 2
";

        const string Script = MenuScripts.FirstMenu + @"
show PanelLeft/GridMenu
tap GridMenu/Button2/Button2EventMission
wait 2
show DialogChild
tap DialogChild/BG/Button
wait 1
" + RunToClear + @"
tap EventMissionClear(Clone)/Button2 EventMissionClearController.OnClickButton2
wait object EventMissionScore(Clone)
show EventMissionScore(Clone)
tap EventMissionScore(Clone)/Button1 EventMissionScoreController.OnClickButton1
wait object EventMissionClear(Clone)
" + BackToMenu + @"
show PanelLeft/GridMenu
tap GridMenu/Button2/Button2EventMission
wait 2
show DialogChild
tap DialogChild/BG/Button
wait 1
" + RunToClear + BackToMenu + @"
show DialogChild
tap DialogChild/BG/ButtonExtra
wait 2
show DialogChild
tap DialogChild/BG/Button
wait 1
" + RunToClear + BackToMenu + @"
tap PanelLeft/GridMenu/Button3Present MenuController.OnClickPresent
wait object ButtonReceive
show DialogChild
";

        [OneTimeSetUp]
        public void Play()
        {
            run = new JobRun("GAME_SERVER_EVENTS=event_mission");
            run.Register();
            exit = run.Play(Script, out output);
        }

        [OneTimeTearDown]
        public void Stop() { run.Dispose(); }

        [Test]
        public void EventMissions_RunCountsProgress()
        {
            StringAssert.IsMatch(@"(?s)Button2EventMission/Feed/Label: ""3"".*TabCharacter_1/Tab/LabelBingoCount: ""0/2"".*MissionCondition: ""Run 1 m in all."".*BG/Title/Sub/Label: ""Sweets Bingo"".*LabelInterval: ""期間：(\d+)/1 0:00 ～ \1/\d+ 23:59"".*dialog .*\[EventMissionTop2\]", output);
            var counts = Regex.Match(run.ServerLog, @"event missions player 1: event_mission_distance (\d+), event_mission_score (\d+); 1 cleared");
            Assert.That(counts.Success, run.ServerLog);
            StringAssert.IsMatch(@"(?s)EventMissionClear\(Clone\)/ScrollView/Grid/MissionList_110001/Status: ""1/2"".*MissionList_110002/MissionCondition: ""Run 1 m in all.""", output);
            StringAssert.IsMatch(@"(?s)> show EventMissionScore\(Clone\).*missionScorePrefab\(Clone\)/Label: """ + counts.Groups[1].Value + @""".*missionScorePrefab\(Clone\)/Label: """ + counts.Groups[2].Value + @"""", output);
            string after = output.Substring(output.IndexOf("[Scene] Loading Menu", output.IndexOf("run/run_finish")));
            StringAssert.IsMatch(@"(?s)Button2EventMission/Feed/Label: ""2"".*TabCharacter_1/Tab/LabelBingoCount: ""\[ffcc33\]1/2 リーチ""", after);
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", output);
            Assert.That(exit, Is.EqualTo(0), output);
        }

        // Every bingo (the second run) opens the extra challenge: the clear screen's comp and notice, the
        // Menu's release dialog, the extra tab; the third run clears it and its reward is in the box,
        // where only the comp's card shows the card note.
        [Test]
        public void EventMissions_ExtraChallengeOpensAndClears()
        {
            StringAssert.IsMatch(@"(?s)MissionList_100000/Label2: ""エクストラミッションがかいほうされたよ！"".*MissionList_100001/missionTitle: ""Bingo on every sheet."".*"
                + @"DialogChild \[EventMissionExtraRelease\].*TabCharacter_3/TabCharacter/CharacterTabExtra.missionListExtraPrefab\(Clone\)/MissionCondition: ""Run 10 m in one run."".*"
                + @"EventMissionClear\(Clone\)/ScrollView/Grid/ExtraRenderer01/MissionCondition: ""Run 10 m in one run."".*"
                + @"presentListPrefab\(Clone\)/Label1: ""Event mission extra 1: Run 10 m in one run."".*presentListPrefab\(Clone\)/Label2: ""Medal 300枚""", output);
            StringAssert.IsMatch(@"(?s); 2 cleared; extra challenges 0 cleared.*; 0 cleared; extra challenges 1 cleared", run.ServerLog);
            string box = output.Substring(output.LastIndexOf("> show DialogChild"));
            Assert.That(Regex.Matches(box, "/Label3: ").Count, Is.EqualTo(1), box);
            StringAssert.IsMatch(@"/Label3: ""※既にレベルMAXのコスプレの受取は無効となります。""\n[^\n]*/Label1: ""Event mission comp: Sweets Bingo""\n[^\n]*/Label2: ""Runner Sport 1体""", box);
            Assert.That(box, Does.Not.Contain("/Label4: "));
        }
    }

    /// <summary>
    /// With league weeks of a few seconds (GAME_SERVER_LEAGUE_WEEK): a player's run moves it past
    /// the other player of its room (RankingUp); once the week has closed, its next visit to the Menu
    /// shows the week's result with the prize, the room's list and the next week's league, and the
    /// prize is in the present box.
    /// </summary>
    [TestFixture]
    public class LeagueResultJobTests
    {
        const int WeekSeconds = 3;
        JobRun run;
        string week, output;
        int exit;

        const string WeekScript = MenuScripts.FirstMenu + MenuScripts.StartRun + @"
wait scene Game
wait log run/run_finish
wait object Result(Clone)
tap Result(Clone)/Button1 ResultController.OnClickButton1
wait object RankingUp(Clone)
show RankingUp(Clone)
";

        const string ResultScript = @"
wait scene Menu
wait log friend/Inquiry
wait object DialogChild/next_l
show DialogChild
tap DialogChild/next_l
wait object DialogChild/ButtonClose
show DialogChild
tap DialogChild/ButtonClose
wait object DialogChild/ButtonOK
show DialogChild
tap DialogChild/ButtonOK
wait 3
tap PanelLeft/GridMenu/Button3Present MenuController.OnClickPresent
wait object ButtonReceive
show DialogChild
";

        [OneTimeSetUp]
        public void Play()
        {
            run = new JobRun("GAME_SERVER_LEAGUE_WEEK=" + WeekSeconds);
            run.Register("Masao", run.SecondDevice);
            run.Register();
            exit = run.Play(WeekScript, out week);
            Thread.Sleep(WeekSeconds * 1000 + 500);
            exit += run.Play(ResultScript, out output);
        }

        [OneTimeTearDown]
        public void Stop() { run.Dispose(); }

        [Test]
        public void League_ClosedWeekShowsResultAndPrize()
        {
            StringAssert.IsMatch(@"(?s)RankingUp\(Clone\)/BG/Label: ""ランキングが2位から1位にあがったゾ！"".*RankingAfter/RankingList/Nickname: ""Shin"".*RankingAfterNext/RankingList/Nickname: ""Masao""", week);
            StringAssert.Contains("league room player 2: rank 2 -> 1", run.ServerLog);
            string point = Regex.Match(run.ServerLog, @"run finished player 2: point (\d+)").Groups[1].Value;
            StringAssert.IsMatch(@"league result player 2: week of [-\d: ]+, league 1, rank 1 of 1, 1 prizes", run.ServerLog);
            StringAssert.IsMatch(@"(?s)Reward/Grid/Reward1/list/LabelAmount: ""300"".*BG/Inner/1001_Friend/Nickname: ""Shin"".*BG/Inner/1001_Friend/HighPoint: """ + point + @""".*dialog .*\[RankingResult\]", output);
            StringAssert.IsMatch(@"(?s)BG/ScrollView/Grid/1001_Friend/Nickname: ""Shin"".*BG/Name: ""Bronze"".*dialog .*\[RankingResultList\].*ClassBG/Name: ""Bronze"".*dialog .*\[RankingStart\]", output);
            StringAssert.IsMatch(@"presentListPrefab\(Clone\)/Label1: ""League prize, rank 1""", output);
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", output);
            Assert.That(exit, Is.EqualTo(0), week + output);
        }
    }
}
