using System.Linq;
using System.Text.RegularExpressions;
using NUnit.Framework;

namespace Game.Tests
{
    /// <summary>
    /// The Menu's collection jobs run as a player would: a new player registers (JobsTests'
    /// script), then returns to the Menu and ranks in the league tab, opens the daily
    /// missions, chooses another owned cosplay and clears the first daily mission with a
    /// rocket run in it, whose next mission is noticed back in the Menu, once.
    /// </summary>
    [TestFixture]
    public class JobsCollectionTests
    {
        JobRun run;
        string menu, returning;
        int menuExit, returnExit;

        const string MenuScript = MenuScripts.FirstMenu + @"
tap TabsNormal/ButtonTabFriend
wait 1
tap TabsNormal/ButtonTabRanking
wait 1
show PanelLeft
tap Ranking/ButtonDetail
wait 1
show DialogChild
tap DialogChild/BG/ButtonClass
wait 1
show DialogChild
tap DialogChild/BG/ButtonClose
wait 1
show PanelLeft/ViewFriend/Ranking
tap Ranking/ButtonDetail
wait 1
tap DialogChild/BG/ButtonClass
wait 1
tap DialogChild/BG/ButtonReward
wait 1
show DialogChild
tap DialogChild/BG/ButtonClose
wait 1
show PanelLeft/ViewFriend/Ranking
tap GridMenu/Button2/Button2Mission
wait 2
show DialogChild
tap DialogChild/BG/Button
wait 1
tap PanelLeft/GridMenu/Button1Cosplay MenuController.OnClickCosplay
wait 2
tap BG/Sort/SortRareR
wait 2
tap GridR/Cosplay2
wait 1
show DialogChild/PanelDialog(Clone)/DialogChild
tap DialogChild/PanelDialog(Clone)/DialogChild/BG/ButtonCosplay
wait 1
tap DialogChild/PanelDialog(Clone)/DialogChild/BG/ButtonClose
wait 1
tap DialogChild/BG/ButtonClose
wait 1
show ViewCharacter
tap PanelLeft/ButtonRunSolo MenuController.OnClickToNext
wait 2
tap PanelRight/ViewItem/GridItem/Item4001/Toggle
tap PanelRight/ButtonStart MenuController.OnClickToStart
wait scene Game
wait object Result(Clone)
tap Result(Clone)/Button1 ResultController.OnClickButton1
wait object DailyMissionClear(Clone)
show DailyMissionClear(Clone)
tap DailyMissionClear(Clone)/Button1 DailyMissionClearController.OnClickButton1
wait scene Menu
wait log friend/Inquiry
wait 1
wait object DialogChild/next_l
show DialogChild
tap DialogChild/next_l
wait 1
show ViewCharacter
show PanelLeft/GridMenu
tap GridMenu/Button2/Button2Mission
wait 2
show DialogChild
tap DialogChild/BG/Button
wait 1
tap PanelLeft/GridMenu/Button3Present MenuController.OnClickPresent
wait object ButtonReceive
show DialogChild
";

        // The next login: no next-mission notice.
        const string Return = @"
wait scene Menu
wait log friend/Inquiry
wait 3
show
";

        [OneTimeSetUp]
        public void RegisterThenVisitMenu()
        {
            run = new JobRun();
            run.Register();
            menuExit = run.Play(MenuScript, out menu);
            returnExit = run.Play(Return, out returning);
        }

        [OneTimeTearDown]
        public void StopServer()
        {
            run.Dispose();
        }

        // The ranking tab lists the league room from user/login_check, with the player's row,
        // the league's name and the time left in the week.
        [Test]
        public void Ranking_ShowsLeagueRoomFromServer()
        {
            StringAssert.IsMatch(@"Ranking/RankingList/Grid/1001_Friend/Nickname: ""Shin""", menu);
            StringAssert.IsMatch(@"ViewFriend/Ranking/Name: ""Bronze""", menu);
            StringAssert.IsMatch(@"ViewFriend/Ranking/Interval: ""ランキング締切 あと[^""]+""", menu);
        }

        // The ranking's detail button shows the league's rewards by rank (master.json league_reward);
        // its class button shows the class, the next one and the score it needs, whose reward button
        // goes back to the rewards; each closes back to the Menu.
        [Test]
        public void Ranking_DetailShowsRewardsAndClasses()
        {
            string ranking = Regex.Match(menu, @"(?s)> tap TabsNormal/ButtonTabRanking.*?> tap GridMenu/Button2/Button2Mission").Value;
            var shows = Regex.Matches(ranking, @"(?s)> show [^\n]*\n(.*?)(?=\[Player\] > )").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            const string Rewards = @"DialogChild/BG/Name: ""Bronze""\n[^\n]*Grid/1001_Reward/Background/ItemThumbnail1/Box/ItemAmount: ""300枚""\n"
                + @"[^\n]*Grid/1002_Reward/Background/ItemThumbnail1/Box/ItemAmount: ""100枚""\n[^\n]*dialog [^\n]*\[RankingReward\]";
            Assert.That(shows.Count, Is.EqualTo(6), ranking);
            StringAssert.IsMatch(Rewards, shows[1]);
            StringAssert.IsMatch(@"(?s)ClassBGAfter/Name: ""Cheetah"".*Condition/Score: ""100,000てん以上"".*ClassBGBefore/Name: ""Bronze"".*dialog [^\n]*\[RankingClass\]", shows[2]);
            StringAssert.IsMatch(Rewards, shows[4]);
            foreach (string closed in new[] { shows[3], shows[5] })
            {
                Assert.That(closed, Does.Contain("Ranking/Name: \"Bronze\""));
                Assert.That(closed, Does.Not.Contain("dialog"));
            }
        }

        // The mission button counts the open daily missions and opens the daily board on the
        // current rival's sheet; a rocket run passes its distance, the clear dialog shows the distance,
        // and then the reward is in the present box and the board opens on the next rival.
        [Test]
        public void Missions_DailyBoardShowsCurrentMissionThenRunClearsIt()
        {
            StringAssert.IsMatch(@"Button2Mission/Feed/Label: ""3""", menu);
            StringAssert.IsMatch(@"(?s)> tap GridMenu/Button2/Button2Mission.*BG/inner/note2: ""ライバルと3本勝負しよう！"".*Sheet/MissionCondition: ""Run 50 m in one run."".*RivalName: ""ミッション1 Pip"".*dialog .*\[DailyMission\]", menu);
            StringAssert.IsMatch(@"(?s)> show DailyMissionClear\(Clone\).*RivalName: ""ミッション1 Pip"".*recordPoint2: ""[5-9]\d"".*> tap DailyMissionClear", menu);
            string after = menu.Substring(menu.IndexOf("> tap DailyMissionClear"));
            StringAssert.IsMatch(@"(?s)Button2Mission/Feed/Label: ""2"".*RivalName: ""ミッション2 Mona"".*dialog .*\[DailyMission\].*Label1: ""Daily mission: Run 50 m in one run.""", after);
        }

        // Back in the Menu after the clearing run, the next mission's notice shows once, with its
        // rank's goal and the reset time; its button closes it and the opening goes on (the mission
        // button answers); the next login has no notice.
        [Test]
        public void Missions_NextMissionNoticedOnceAfterClear()
        {
            string notice = Regex.Match(menu, @"(?s)> wait object DialogChild/next_l.*?> tap DialogChild/next_l").Value;
            StringAssert.IsMatch(@"DialogChild/note: ""\d+/\d+ 4:00まで挑戦できるゾ！""", notice);
            StringAssert.IsMatch(@"(?s)Sheet/MissionCondition: ""Collect 300 sweets."".*RivalName: ""ミッション2 Mona"".*dialog [^\n]*/DialogChild \[DailyNextMission\]", notice);
            StringAssert.IsMatch(@"(?s)> tap DialogChild/next_l.*> tap GridMenu/Button2/Button2Mission.*\[DailyMission\]", menu);
            StringAssert.IsMatch(@"(?s)rank 1 mission_distance \d+ of 500, cleared.*POST run/run_finish .*daily mission player 1: next mission noticed, rank 2\s+POST user/login_check", run.ServerLog);
            Assert.That(Regex.Matches(run.ServerLog, "next mission noticed").Count, Is.EqualTo(1));
            Assert.That(returning, Does.Not.Contain("DailyNextMission"));
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", returning);
            Assert.That(returnExit, Is.EqualTo(0), returning);
        }

        // The detail of another owned card equips it, and the Menu shows the new card and
        // loads its model; the run wears it (run/start keeps it, user/get_effects answers for it),
        // and the Menu's login check after the run keeps it.
        [Test]
        public void Cosplay_EquipOwnedCardShowsInMenu()
        {
            StringAssert.IsMatch(@"(?s)> tap GridR/Cosplay2.*BG/Player_Name: ""Runner Sport"".*dialog .*\[CosplayDetail\]", menu);
            StringAssert.IsMatch(@"(?s)> tap \S+/BG/ButtonCosplay.*player2\.android\.unity3d.*ViewCharacter/LabelCharaName: ""Runner Sport""", menu);
            StringAssert.IsMatch(@"run started player 1: hp \d, card 2\s+POST run/start player=1 failed=0\s+POST user/get_effects player=1 failed=0", run.ServerLog);
            StringAssert.IsMatch(@"(?s)user/login_check\?.*ViewCharacter/LabelCharaName: ""Runner Sport""", menu.Substring(menu.LastIndexOf("[Scene] Loading Menu")));
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", menu);
            Assert.That(menuExit, Is.EqualTo(0), menu);
        }
    }
}
