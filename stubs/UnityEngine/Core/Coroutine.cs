// Stand-in for the Unity engine: coroutines and yield instructions.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Coroutine.Advance gives this type no case of its own. Yielding it falls into the one-frame
    /// wait, like yield return null. Unity instead resumes the coroutine after the next physics
    /// step.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        enum Wait { Frame, Seconds, EndOfFrame, Other }
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        Wait wait;
        int frame;
        float until;
        object on;   // Coroutine, CustomYieldInstruction or AsyncOperation waited on
        Coroutine waiter;   // resumed in the same frame when this one ends, as in Unity

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            EngineLoop.coroutines.Add(co);
            co.Advance();
            return co;
        }

        bool Ready(bool endOfFrame)
        {
            if (wait == Wait.EndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (wait)
            {
                case Wait.Frame: return Time.frameCount > frame;
                case Wait.Seconds: return Time.frameCount > frame && Time.time >= until;
                default: return OtherDone();
            }
        }

        bool OtherDone()
        {
            if (on is Coroutine c) return c.done;
            if (on is CustomYieldInstruction y) return !y.keepWaiting;
            if (on is AsyncOperation a) return a.isDone;
            return true;
        }

        internal void Tick(bool endOfFrame)
        {
            if (done) return;
            if (!owner || !owner.gameObject.activeInHierarchy) { done = true; return; }
            if (Ready(endOfFrame)) Advance();
        }

        void Advance()
        {
            for (int guard = 0; !done; guard++)
            {
                object cur;
                try
                {
                    if (!routine.MoveNext()) { done = true; ResumeWaiter(); return; }
                    cur = routine.Current;
                }
                catch (Exception e)
                {
                    done = true;
                    Debug.LogException(e, owner);
                    return;
                }
                if (done) return;
                frame = Time.frameCount;
                on = null;
                if (cur is WaitForSeconds ws) { wait = Wait.Seconds; until = Time.time + ws.seconds; return; }
                if (cur is WaitForEndOfFrame) { wait = Wait.EndOfFrame; return; }
                if (cur is Coroutine || cur is CustomYieldInstruction || cur is AsyncOperation) on = cur;
                else if (cur is IEnumerator nested) on = owner.StartCoroutine(nested);
                if (on == null || guard > 10000) { wait = Wait.Frame; return; }
                wait = Wait.Other;
                if (OtherDone()) continue;
                if (on is Coroutine c) c.waiter = this;
                return;
            }
        }

        void ResumeWaiter()
        {
            var w = waiter;
            waiter = null;
            if (w != null && !w.done && w.on == this && w.owner && w.owner.gameObject.activeInHierarchy) w.Advance();
        }
    }
}
