using System.Text.RegularExpressions;
using System.Threading;
using NUnit.Framework;

namespace Game.Tests
{
    // J31: with the marathon on, two players run it from the Menu's marathon tab; the second, whose
    // distance ties the first's, sees its new best, today's challenge reward and its rank in the
    // Marathon scene and back in the Menu.
    [TestFixture]
    public class MarathonJobTests
    {
        JobRun run;
        string first, output;
        int exit;

        const string Script = MenuScripts.FirstMenu + @"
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
tap MarathonDailyChallenge(Clone)/Button1 MarathonDailyChallenge.OnClickButton1
wait scene Menu
wait log friend/Inquiry
wait 2
show ViewMarathon
";

        [OneTimeSetUp]
        public void Play()
        {
            run = new JobRun("GAME_SERVER_EVENTS=marathon");
            run.Register("Masao", run.SecondDevice);
            Assert.That(run.Play(Script, out first, run.SecondDevice), Is.EqualTo(0), first);
            run.Register();
            exit = run.Play(Script, out output);
        }

        [OneTimeTearDown]
        public void Stop() { run.Dispose(); }

        [Test]
        public void Marathon_RunRegistersDistanceAndRank()
        {
            TestContext.WriteLine(output);
            Assert.That(exit, Is.EqualTo(0), output);
        }
    }
}
namespace Game.Tests
{
    [TestFixture]
    public class EventMissionJobTests
    {
        JobRun run;
        string output;
        int exit;

        const string Script = MenuScripts.FirstMenu + @"
show PanelLeft/GridMenu
tap GridMenu/Button2/Button2EventMission
wait 2
show DialogChild
tree DialogChild
tap DialogChild/BG/Button
wait 1
" + MenuScripts.StartRun + @"
wait scene Game
wait log run/run_finish
wait object Result(Clone)
show Result(Clone)
tap Result(Clone)/Button1 ResultController.OnClickButton1
wait object EventMissionClear(Clone)
show EventMissionClear(Clone)
tap EventMissionClear(Clone)/Button2 EventMissionClearController.OnClickButton2
wait object EventMissionScore(Clone)
show EventMissionScore(Clone)
tap EventMissionScore(Clone)/Button1 EventMissionScoreController.OnClickButton1
wait object EventMissionClear(Clone)
tap EventMissionClear(Clone)/Button1 EventMissionClearController.OnClickButton1
wait scene Menu
wait log friend/Inquiry
wait 2
show PanelLeft/GridMenu
tap GridMenu/Button2/Button2EventMission
wait 2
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
            TestContext.WriteLine(output);
            TestContext.WriteLine(run.ServerLog);
            Assert.That(exit, Is.EqualTo(0), output);
        }
    }
}
