// Part of the stand-in for the Unity engine: coroutines and yield instructions. StartCoroutine runs
// the body at once up to its first yield; the rest resumes in the frame loop (Engine.Step).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double until;
        public WaitForSecondsRealtime(float time) { until = Engine.unscaledTime + time; }
        public override bool keepWaiting => Engine.unscaledTime + 1e-9 < until;
    }

    public sealed class Coroutine : YieldInstruction
    {
        enum Wait { Frame, Seconds, EndOfFrame, Custom, Routine, Async }

        internal readonly MonoBehaviour host;
        internal readonly IEnumerator routine;
        internal bool done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        Wait wait;
        int waitFrame;
        double until;
        object waitObj;

        internal Coroutine(MonoBehaviour host, IEnumerator routine)
        {
            this.host = host;
            this.routine = routine;
            stack.Push(routine);
        }

        internal bool AtEndOfFrame => wait == Wait.EndOfFrame;

        // Runs the body until its next yield (nested IEnumerators run inside it).
        internal void Advance()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                SetWait(y);
                return;
            }
        }

        void SetWait(object y)
        {
            waitFrame = Engine.frameCount;
            waitObj = y;
            switch (y)
            {
                case WaitForSeconds s: wait = Wait.Seconds; until = Engine.time + s.seconds; break;
                case WaitForEndOfFrame _:
                    wait = Wait.EndOfFrame;
                    if (!Engine.inFrame || Engine.inEndOfFrame) waitFrame++;
                    break;
                case CustomYieldInstruction _: wait = Wait.Custom; break;
                case Coroutine _: wait = Wait.Routine; break;
                case AsyncOperation _: wait = Wait.Async; break;
                default: wait = Wait.Frame; break;
            }
        }

        internal bool Ready()
        {
            switch (wait)
            {
                case Wait.Seconds: return Engine.frameCount > waitFrame && Engine.time + 1e-9 >= until;
                case Wait.EndOfFrame: return Engine.frameCount >= waitFrame;
                case Wait.Custom:
                    if (Engine.frameCount <= waitFrame) return false;
                    try { return !((CustomYieldInstruction)waitObj).keepWaiting; }
                    catch (Exception e) { Debug.LogException(e); done = true; return false; }
                case Wait.Routine: return ((Coroutine)waitObj).done;
                case Wait.Async: return ((AsyncOperation)waitObj).isDone;
                default: return Engine.frameCount > waitFrame;
            }
        }
    }

    public static partial class Engine
    {
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal static Coroutine StartCoroutine(MonoBehaviour host, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!host.Alive || host.go.isAsset || !host.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + host.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(host, routine);
            coroutines.Add(co);
            co.Advance();
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour host, IEnumerator routine)
        {
            if (routine == null) return;
            foreach (var co in coroutines) if (!co.done && ReferenceEquals(co.host, host) && ReferenceEquals(co.routine, routine)) co.done = true;
        }

        internal static void StopCoroutine(MonoBehaviour host, Coroutine co)
        {
            if (co is not null && ReferenceEquals(co.host, host)) co.done = true;
        }

        internal static void StopAllCoroutines(MonoBehaviour host)
        {
            foreach (var co in coroutines) if (ReferenceEquals(co.host, host)) co.done = true;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
                if (!co.done && co.AtEndOfFrame == endOfFrame && co.Ready()) co.Advance();
            coroutines.RemoveAll(c => c.done);
        }
    }
}
