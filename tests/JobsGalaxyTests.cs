using System.Text.RegularExpressions;
using NUnit.Framework;

namespace Game.Tests
{
    /// <summary>
    /// The galaxy / UFO event (GAME_SERVER_EVENTS=galaxy) run as a player would: Shin accepts
    /// Masao as a friend (the friends fixture's scripts), sees the UFO tab in the Menu, enters
    /// EventUfo (its help opens once and is closed), starts a UFO run there, then a second one from
    /// the Menu (its UFO start in the place of the solo start); each run's points (the friend bonus)
    /// are registered by galaxy/run_result and shown back in the Menu and in EventUfo, whose UFO
    /// points help and rewards list open; its back button leads to the Menu.
    /// </summary>
    [TestFixture]
    public class JobsGalaxyTests
    {
        JobRun run;
        string output;
        int exit;

        const string UfoResult = @"
wait scene Game
wait log galaxy/run_result
wait object Result(Clone)
tap Result(Clone)/Button1 ResultController.OnClickButton1
wait object ResultUfoPoint1(Clone)/BtnClose
tap ResultUfoPoint1(Clone)/BtnClose
show ResultUfoPoint1(Clone)
tap ResultUfoPoint1(Clone)/BtnClose
";

        const string Script = FriendsJobTests.Accept + @"
tap BG/ButtonClose
wait 1
tap ButtonTabUfo
wait 1
show PanelLeft/ViewUfo
tap ViewUfo/Event/ButtonEventUfo
wait scene EventUfo
wait object ModalTutorial/Button
show
tap ModalTutorial/Button
wait 2
show
tap Right/ButtonUfoStart/Start/Background
wait 1
tap Right/ButtonUfoStart/Start/Background
" + UfoResult + @"
wait scene Menu
wait log friend/Inquiry
wait 2
show PanelLeft/ViewUfo
tap PanelLeft/ButtonRunSolo MenuController.OnClickToNext
wait 2
tap PanelRight/ButtonUfoStart/Start/Background
" + UfoResult + @"
wait object ResultUfoPointOne(Clone)/BG/Parts/next_l
wait 1
show ResultUfoPointOne(Clone)
tap ResultUfoPointOne(Clone)/BG/Parts/next_l
wait scene Menu
wait log friend/Inquiry
wait 2
show PanelLeft
tap ViewUfo/Event/ButtonEventUfo
wait scene EventUfo
wait log galaxy/data
wait 5
show
tap Right/ButtonUfoptDetail
wait log galaxy/ufo_points
wait 1
show DialogChild
tap DialogChild/BG/ButtonClose
wait 2
tap Left/One
wait 2
show DialogChild
tap DialogChild/ButtonClose GalaxyReward.Close
wait 1
tap Canvas/ButtonBack
wait scene Menu
";

        [OneTimeSetUp]
        public void Play()
        {
            run = new JobRun("GAME_SERVER_EVENTS=galaxy");
            run.Register();
            run.Register("Masao", run.SecondDevice);
            string asking;
            Assert.That(run.Play(FriendsJobTests.Ask, out asking, run.SecondDevice), Is.EqualTo(0), asking);
            exit = run.Play(Script, out output);
        }

        [OneTimeTearDown]
        public void Stop() { run.Dispose(); }

        // The Menu opens on the UFO tab (nobody has points yet: the community gauge is aggregating)
        // and the friend list shows the friend bonus; EventUfo opens its help on the first visit only,
        // and later its UFO points help (galaxy/ufo_points) and the personal rewards list.
        [Test]
        public void UfoTab_EventUfoWithHelpOnceAndPointsHelp()
        {
            StringAssert.IsMatch(@"001_Galaxy/BG/LabelPlusPt: ""ともだちボーナス UFOpt \+50pt!""", output);
            StringAssert.IsMatch(@"(?s)> tap ButtonTabUfo.*ViewUfo/Event/UfoGauge/BG/Event/Label: ""--- 集計中 ---"".*> tap ViewUfo/Event/ButtonEventUfo", output);
            string first = Regex.Match(output, @"(?s)\[Scene\] Loading EventUfo.*?\[Scene\] Loading Game").Value;
            StringAssert.IsMatch(@"(?s)galaxy/masters.*galaxy/data.*modal ModalTutorial \[ModalTutorial\].*> tap ModalTutorial/Button", first);
            Assert.That(first.Substring(first.IndexOf("> tap ModalTutorial/Button")), Does.Not.Contain("modal ModalTutorial"));
            string second = output.Substring(output.LastIndexOf("[Scene] Loading EventUfo"));
            Assert.That(second, Does.Not.Contain("ModalTutorial"));
            StringAssert.IsMatch(@"(?s)> tap Right/ButtonUfoptDetail.*galaxy/ufo_points.*Ufo1/NumBg/Num: ""10pt"".*Ufo4/NumBg/Num: ""500pt"".*\[GalaxyHowToUfoPoint\]", second);
            StringAssert.IsMatch(@"(?s)> tap Left/One.*Points/One/pt: ""100pt"".*List999999999/BG/Reward/Label1: ""Medal"".*\[GalaxyReward\]", second);
            StringAssert.IsMatch(@"> tap Canvas/ButtonBack\s+\S+ tapped Canvas/ButtonBack\s+\[Scene\] Loading Menu", second);   // the back button
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", output);
            Assert.That(exit, Is.EqualTo(0), output);
        }

        // A UFO run from EventUfo and one from the Menu: galaxy/run_result adds the friend bonus each
        // time, the second reaches the first personal step (its reward is listed and goes to the
        // present box), and the points show in the Menu's gauge and in EventUfo.
        [Test]
        public void UfoRuns_PointsAddUpAndShowInMenuAndEventUfo()
        {
            StringAssert.IsMatch(@"(?s)galaxy run player 1: ufo 0 friend 50, points 0 -> 50, step 0 -> 0.*POST galaxy/run_result player=1 failed=0.*galaxy run player 1: ufo 0 friend 50, points 50 -> 100, step 0 -> 1", run.ServerLog);
            StringAssert.IsMatch(@"(?s)run/run_finish\?player_id=1 -> 200.*galaxy/run_result\?player_id=1 -> 200.*ResultUfoPoint1\(Clone\)/list3/plus: ""\+50pt"".*\[Scene\] Loading Menu.*UfoGauge/BG/Event/Label: ""次のごほうびまで \[ffd800\]950pt\[-\]""", output);
            StringAssert.IsMatch(@"(?s)ResultUfoPointOne\(Clone\)/BG/ScrollView/Grid/List999999999/BG/Reward/Label2: ""100枚"".*\[Scene\] Loading Menu.*Button3Present/Feed/Label: ""2"".*UfoGauge/BG/Event/Label: ""次のごほうびまで \[ffd800\]900pt\[-\]""", output);
            string second = output.Substring(output.LastIndexOf("[Scene] Loading EventUfo"));
            StringAssert.IsMatch(@"Left/All/NextReward/LabelPt: ""900pt""", second);
            StringAssert.IsMatch(@"Left/One/NextReward/LabelPt: ""200pt""", second);
        }
    }
}
