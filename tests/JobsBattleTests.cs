using System.Linq;
using System.Text.RegularExpressions;
using NUnit.Framework;

namespace Game.Tests
{
    /// <summary>
    /// Online battle and garapon, two devices at once against one server: Shin leads a
    /// battle from the Session lobby and Masao, after a look at the garapon's prizes, looks for
    /// leaders and joins him; both go through PreBattle and the three rounds of Battle to
    /// BattleResult, where Masao closes the total result with Android's back key (both devices are
    /// Android's), turn the garapon with the coupons of their places and return to the Menu. The
    /// peer-to-peer link is the MultipeerController stand-in (127.0.0.1); while it is open, game
    /// time follows real time, so this run takes about a minute.
    /// </summary>
    [TestFixture]
    public class JobsBattleTests
    {
        JobRun run;
        string host, guest;
        int hostExit, guestExit;

        // From the idle Menu to the lobby; the first visit shows the battle tutorial.
        public const string ToLobby = MenuScripts.FirstMenu + @"
tap PanelLeft/ButtonRunVS MenuController.OnClickToBattle
wait scene Session
wait object DialogChild/closeBtn
tap DialogChild/closeBtn BattleTutorialController.pushCloseBtn
wait log user/package_deal
wait 1
";

        // The rounds, each closed from its part result (the last by the leader), the total result,
        // the garapon and its OK.
        const string Battle = @"
wait scene Battle
wait object BattlePartResult(Clone)/ButtonClose
show BattlePartResult(Clone)
tap BattlePartResult(Clone)/ButtonClose
wait object BattlePartResult(Clone)/ButtonClose
tap BattlePartResult(Clone)/ButtonClose
wait object BattlePartResult(Clone)/ButtonClose
tap BattlePartResult(Clone)/ButtonClose
wait scene BattleResult
wait object ResultUserList(Clone)
show ResultDialog
tap BattleTotalResult/ButtonClose BattleTotalResult.CloseResult
wait log garapon/start
wait 7
show Garapon
tap GaraponResultPanel/BtnOk GaraponResultScript.pushOkBtn
wait scene Menu
wait log friend/Inquiry
wait 1
show PanelTop
";

        const string Host = ToLobby + @"
tap LoginPanel/ButtonLeader SessionSceneController.pushServerBtn
wait object DialogChild/startBtn
wait 3
show DialogChild
tap DialogChild/startBtn
wait scene PreBattle
wait object startButton
tap startButton PreBattleSceneController.PushStartButton
" + Battle;

        static readonly string Guest = ToLobby + @"
tap LoginPanel/ButtonPrize SessionSceneController.pushPrizeListBtn
wait log garapon/prize
wait 1
show DialogChild
tap DialogChild/ButtonClose
wait 1
tap LoginPanel/ButtonRunner SessionSceneController.pushClientBtn
wait object userName
wait 1
show DialogChild
tap userName RunnerUserList.pushSelectBtn
wait scene PreBattle
wait object startButton
show
tap startButton PreBattleSceneController.PushStartButton
" + Battle.Replace("tap BattleTotalResult/ButtonClose BattleTotalResult.CloseResult", "key Escape");   // Android's back key

        [OneTimeSetUp]
        public void Play()
        {
            run = new JobRun("UNITY_PLATFORM=Android");
            run.Register();
            run.Register("Masao", run.SecondDevice);
            hostExit = run.PlayTogether(Host, out host, Guest, out guest, out guestExit);
        }

        [OneTimeTearDown]
        public void Stop() { run.Dispose(); }

        // The guest lists the leader and joins; the lobby holds both, the leader starts and both
        // play the same three missions; the leader registers the battle once, each round and the end.
        [Test]
        public void Battle_HostAndGuestPlayThreeRoundsToTheResult()
        {
            StringAssert.IsMatch(@"grid/Host[\d.]+/userName: ""Shin""", guest);
            StringAssert.IsMatch(@"SessionUserList1/nameLabel: ""Shin""(?s).*SessionUserList2/nameLabel: ""Masao""", host);
            foreach (var output in new[] { host, guest })
            {
                StringAssert.IsMatch(@"(?s)Loading PreBattle.*(Loading Battle.*){3}Loading BattleResult(?=.*nameLable: ""Shin"")(?=.*nameLable: ""Masao"").*Loading Menu", output);
                StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", output);
            }
            StringAssert.IsMatch(@"PreBattleSceneController/Mission1/text: ""\d+m走ろう！""", guest);
            StringAssert.IsMatch(@"PreBattleSceneController/Mission3/text: ""\d+m走ろう！""", guest);
            var log = run.ServerLog;
            Assert.That(Regex.Matches(log, "POST battle/start player=1 failed=0").Count, Is.EqualTo(1), log);
            StringAssert.IsMatch(@"battle 1 started: host 1, guests 2", log);
            StringAssert.IsMatch(@"(?s)battle 1 round 1 mission 20: players 1,2.*battle 1 round 2 .*battle 1 round 3 ", log);
            Assert.That(Regex.Matches(log, "POST battle/finish player=1 failed=0").Count, Is.EqualTo(1), log);
            StringAssert.IsMatch(@"battle 1 finished: player 1 place \d of 2", log);
            StringAssert.IsMatch(@"battle 1 finished: player 2 place \d of 2", log);
            Assert.That(hostExit, Is.EqualTo(0), host);
            Assert.That(guestExit, Is.EqualTo(0), guest);
        }

        // The lobby lists the garapon's prizes; after the battle each player draws as many times
        // as its place gave coupons, and the medals drawn are the player's on the server and in the
        // Menu it returns to.
        [Test]
        public void Garapon_DrawsTheCouponsAndPrizesReachThePlayer()
        {
            StringAssert.IsMatch(@"grid/ListNo1000000101/prizeAmount: ""1000枚""(?s).*grid/ListNo1000000401/prizeAmount: ""100枚""", guest);
            var log = run.ServerLog;
            foreach (var p in new[] { new { id = 1, output = host }, new { id = 2, output = guest } })
            {
                int coupons = int.Parse(Regex.Match(log, "battle 1 finished: player " + p.id + " .* garapon coupons (\\d+)").Groups[1].Value);
                var draws = Regex.Matches(log, "player " + p.id + @" garapon draw \d: rank \d, (\d+) medals").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToList();
                Assert.That(draws.Count, Is.EqualTo(coupons), log);
                StringAssert.IsMatch(@"garapon_stamp_bg/LabelNum: """ + coupons + "回まわせるよ！", p.output);
                StringAssert.IsMatch(@"(?s)GaraponResult" + coupons + @"/result/LabelItem: ""\d+枚"".*Loading Menu", p.output);
                StringAssert.IsMatch(@"(?s)Loading Menu.*LabelMedal: """ + (1000 + draws.Sum()) + @"""", p.output);
            }
            // The back key closed the total result and the garapon started.
            StringAssert.IsMatch(@"> key Escape\n(?:(?!\[Player\] > tap)[^\n]*\n)*?[^\n]*garapon/start\?player_id=2 -> 200", guest);
        }
    }
}
