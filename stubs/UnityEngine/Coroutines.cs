// Stand-in for the Unity engine's coroutine types: yield instructions, Coroutine handles and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal bool done;
        internal void Stop() { done = true; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double until;
        public WaitForSecondsRealtime(float time) { until = Time.ut + time; }
        public override bool keepWaiting => Time.ut < until;
    }

    /// <summary>
    /// Unity's AsyncOperation also raises a completed event when it finishes. This one has no such
    /// event, so completion is seen only by reading isDone or by yielding on the operation.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }

    static class Scheduler
    {
        internal static List<Coroutine> running = new List<Coroutine>();
        internal static List<(MonoBehaviour mb, string name, double due, float repeat, int frame)> timers = new List<(MonoBehaviour, string, double, float, int)>();
        static bool fixedPassed;

        internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine)
        {
            var c = new Coroutine { owner = mb, routine = routine };
            c.stack.Push(routine);
            running.Add(c);
            Step(c);
            return c;
        }
        internal static void Stop(MonoBehaviour mb, IEnumerator routine)
        {
            foreach (var c in running) if (c.owner == (object)mb && c.routine == routine) c.done = true;
        }
        internal static void StopAll(MonoBehaviour mb)
        {
            foreach (var c in running) if ((object)c.owner == mb) c.done = true;
        }

        static void Step(Coroutine c)
        {
            while (!c.done && c.stack.Count > 0)
            {
                var e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { c.done = true; Debug.LogException(ex); return; }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator inner && !(y is CustomYieldInstruction)) { c.stack.Push(inner); continue; }
                c.wait = y is WaitForSeconds w ? (object)(Time.t + w.seconds) : y;
                c.waitFrame = Time.frameCount;
                return;
            }
            c.done = true;
        }

        static bool Ready(Coroutine c, bool fixedPhase)
        {
            object w = c.wait;
            if (w is WaitForFixedUpdate) return fixedPhase;
            if (fixedPhase || c.waitFrame >= Time.frameCount) return false;
            switch (w)
            {
                case double due: return Time.t >= due - 1e-9;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal static void Resume(bool fixedPhase)
        {
            foreach (var c in running.ToArray())
                if (!c.done && Ready(c, fixedPhase)) Step(c);
            running.RemoveAll(c => c.done);
        }

        internal static void AddTimer(MonoBehaviour mb, string name, float delay, float repeat) =>
            timers.Add((mb, name, Time.t + delay, repeat, Time.frameCount));
        internal static void CancelTimers(MonoBehaviour mb, string name) =>
            timers.RemoveAll(t => (object)t.mb == mb && (name == null || t.name == name));

        internal static void RunTimers()
        {
            foreach (var t in timers.ToArray())
            {
                if (!timers.Contains(t)) continue;
                if (t.mb.destroyed) { timers.Remove(t); continue; }
                if (t.frame >= Time.frameCount || Time.t < t.due - 1e-9) continue;
                timers.Remove(t);
                if (t.repeat >= 0) timers.Add((t.mb, t.name, t.due + Math.Max(t.repeat, 1e-4), t.repeat, Time.frameCount));
                Messages.Send(t.mb, t.name);
            }
        }
    }
}
