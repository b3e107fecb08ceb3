using System.Collections.Generic;
using NUnit.Framework;

namespace Game.Tests
{
    /// <summary>
    /// The state machine that drives the Title, Run and other scene controllers.
    /// </summary>
    [TestFixture]
    public class StateMachineTests
    {
        enum S { A, B, Missing }

        // SetState marks the change (nowKey at once); the next Update runs old Exit, new Enter,
        // then new Update; setting the current state again does not re-enter; missing phases are
        // no-ops; Update before any state and unknown keys throw.
        [Test]
        public void Transitions_RunExitEnterUpdateInOrder()
        {
            var log = new List<string>();
            var sm = new StateMachine<S>();
            sm.Add(S.A, () => log.Add("A.Enter"), () => log.Add("A.Update"), () => log.Add("A.Exit"));
            sm.Add(S.B, () => log.Add("B.Enter"));

            Assert.Throws<System.NullReferenceException>(() => sm.Update());
            Assert.Throws<KeyNotFoundException>(() => sm.SetState(S.Missing));

            sm.SetState(S.A);
            sm.Update();
            sm.Update();
            sm.SetState(S.B);
            Assert.IsTrue(sm.IsStateEquals(S.B));
            sm.Update();
            sm.SetState(S.B);
            sm.Update();

            CollectionAssert.AreEqual(new[] { "A.Enter", "A.Update", "A.Update", "A.Exit", "B.Enter" }, log);
            Assert.AreEqual(S.B, sm.nowKey);
        }
    }
}
