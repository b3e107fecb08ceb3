using System.Text.RegularExpressions;
using NUnit.Framework;

namespace Game.Tests
{
    /// <summary>
    /// The Menu's collection jobs run as a player would: a new player registers (JobsTests'
    /// script), then returns to the Menu and ranks in the league tab (J25), opens the daily
    /// missions (J26), chooses another owned cosplay (J27) and clears the first daily mission with a
    /// rocket run in it (J26).
    /// </summary>
    [TestFixture]
    public class JobsCollectionTests
    {
        JobRun run;
        string menu;
        int menuExit;

        const string MenuScript = MenuScripts.FirstMenu + @"
tap TabsNormal/ButtonTabFriend
wait 1
tap TabsNormal/ButtonTabRanking
wait 1
show PanelLeft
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

        [OneTimeSetUp]
        public void RegisterThenVisitMenu()
        {
            run = new JobRun();
            run.Register();
            menuExit = run.Play(MenuScript, out menu);
        }

        [OneTimeTearDown]
        public void StopServer()
        {
            run.Dispose();
        }

        // J25: the ranking tab lists the league room from user/login_check, with the player's row,
        // the league's name and the time left in the week.
        [Test]
        public void Ranking_ShowsLeagueRoomFromServer()
        {
            StringAssert.IsMatch(@"Ranking/RankingList/Grid/1001_Friend/Nickname: ""Shin""", menu);
            StringAssert.IsMatch(@"ViewFriend/Ranking/Name: ""Bronze""", menu);
            StringAssert.IsMatch(@"ViewFriend/Ranking/Interval: ""ランキング締切 あと[^""]+""", menu);
        }

        // J26: the mission button counts the open daily missions and opens the daily board on the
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

        // J27: the detail of another owned card equips it, and the Menu shows the new card and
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
