// Stand-in for UnityEngine's coroutine types: Coroutine, YieldInstruction and the Wait* instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's AsyncOperation, this one has no completed event and no priority, and
    /// coroutines waiting on it resume only once Host calls Finish.
    /// </summary>
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal long stamp;
        internal double resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        /// <summary>Whether the instruction it waits on (checked in the frame's coroutine phase) is over.</summary>
        internal bool Ready => wait switch
        {
            WaitForSeconds _ => Time.timeD >= resumeAt,
            Coroutine c => c.done,
            AsyncOperation op => op.isDone,
            WaitForEndOfFrame _ => false,
            WaitForFixedUpdate _ => false,
            _ => true,
        };

        /// <summary>Runs the routine up to its next yield; nested IEnumerators run inside it.</summary>
        internal void Step()
        {
            while (!done && stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                if (y is Coroutine c && c.done) continue;
                wait = y;
                stamp = Host.stamp;
                if (y is WaitForSeconds w) resumeAt = Time.timeD + w.seconds;
                return;
            }
            Stop();
            foreach (var waiting in Host.coroutines.ToArray())
                if (waiting.wait == this) waiting.Step();
        }

        internal void Stop()
        {
            done = true;
            Host.coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => predicate();
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double until;
        public WaitForSecondsRealtime(float time) => until = Time.unscaledTimeD + time;
        public override bool keepWaiting => Time.unscaledTimeD < until;
    }

    /// <summary>A scene load or unload; Host finishes it at the end of a frame.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        internal void Finish()
        {
            progress = 1f;
            isDone = true;
        }
    }
}
