// Stand-in for UnityEngine.Coroutine, YieldInstruction, the WaitFor* instructions, CustomYieldInstruction and AsyncOperation (Unity engine API), with the coroutine scheduler the frame loop drives.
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

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double until = -1;
        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeNow + waitTime;
                if (Time.realtimeNow < until) return true;
                until = -1;
                return false;
            }
        }

        public override void Reset() { until = -1; }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool done;
        private bool completedFired;
        private float progressValue;
        private Action<AsyncOperation> completedHandlers;

        public AsyncOperation() { Coroutines.pendingOperations.Add(this); }

        public bool isDone { get { return done || ExternallyDone(); } }

        public float progress
        {
            get { return isDone ? 1f : progressValue; }
        }

        /// <summary>
        /// Only stored here: isDone and progress ignore it, while in Unity false holds a scene load
        /// at 0.9 progress.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (completedFired) { if (value != null) value(this); }
                else completedHandlers += value;
            }
            remove { completedHandlers -= value; }
        }

        /// <summary>Done by something outside the frame loop (a web request's own task).</summary>
        internal virtual bool ExternallyDone() { return false; }

        internal void SetProgress(float p) { progressValue = p; }

        /// <summary>Marks the operation finished and fires completed once.</summary>
        internal void Complete()
        {
            done = true;
            FireCompleted();
        }

        internal void FireCompleted()
        {
            if (completedFired) return;
            completedFired = true;
            Coroutines.pendingOperations.Remove(this);
            Action<AsyncOperation> h = completedHandlers;
            completedHandlers = null;
            if (h != null)
            {
                try { h(this); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal bool CompletedFired { get { return completedFired; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { None, NextFrame, Seconds, FixedUpdate, EndOfFrame, Custom, Async, Routine }

        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool finished;
        internal Wait wait;
        internal int waitFrame;
        internal double waitTime;
        internal long waitFixedCount;
        internal object waitObject;

        internal Coroutine() { }
    }

    /// <summary>Runs coroutines: each one advances until it yields, then waits for what it yielded.</summary>
    internal static class Coroutines
    {
        internal static readonly List<Coroutine> active = new List<Coroutine>();
        internal static readonly List<AsyncOperation> pendingOperations = new List<AsyncOperation>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.destroyed || owner.gameObjectRef == null || !owner.gameObjectRef.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            active.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in active.ToArray())
                if (ReferenceEquals(c.owner, owner) && !c.finished && match(c)) Finish(c);
        }

        private static void Finish(Coroutine c)
        {
            if (c.finished) return;
            c.finished = true;
            c.stack.Clear();
            active.Remove(c);
            foreach (Coroutine w in active.ToArray())
                if (!w.finished && w.wait == Coroutine.Wait.Routine && ReferenceEquals(w.waitObject, c)) Advance(w);
        }

        /// <summary>Moves the coroutine on until it yields something to wait for, or ends.</summary>
        internal static void Advance(Coroutine c)
        {
            c.wait = Coroutine.Wait.None;
            c.waitObject = null;
            while (!c.finished)
            {
                if (c.owner.destroyed) { Finish(c); return; }
                if (c.stack.Count == 0) { Finish(c); return; }
                IEnumerator e = c.stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex, c.owner);
                    Finish(c);
                    return;
                }
                if (c.finished) return;
                if (!moved) { c.stack.Pop(); continue; }
                object y = e.Current;
                c.waitFrame = Time.frameCount;
                if (y == null) { c.wait = Coroutine.Wait.NextFrame; return; }
                if (y is WaitForSeconds ws)
                {
                    c.wait = Coroutine.Wait.Seconds;
                    c.waitTime = Time.timeNow + ws.seconds;
                    return;
                }
                if (y is WaitForFixedUpdate) { c.wait = Coroutine.Wait.FixedUpdate; c.waitFixedCount = Engine.fixedStepCount; return; }
                if (y is WaitForEndOfFrame)
                {
                    c.wait = Coroutine.Wait.EndOfFrame;
                    if (Engine.inEndOfFrame) c.waitFrame = Time.frameCount + 1;
                    return;
                }
                if (y is CustomYieldInstruction cy)
                {
                    bool keep;
                    try { keep = cy.keepWaiting; }
                    catch (Exception ex) { Debug.LogException(ex, c.owner); Finish(c); return; }
                    if (!keep) continue;
                    c.wait = Coroutine.Wait.Custom;
                    c.waitObject = cy;
                    return;
                }
                if (y is AsyncOperation op)
                {
                    c.wait = Coroutine.Wait.Async;
                    c.waitObject = op;
                    return;
                }
                if (y is Coroutine other)
                {
                    if (other.finished) continue;
                    c.wait = Coroutine.Wait.Routine;
                    c.waitObject = other;
                    return;
                }
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = Coroutine.Wait.NextFrame;
                return;
            }
        }

        private static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case Coroutine.Wait.NextFrame: return Time.frameCount > c.waitFrame;
                case Coroutine.Wait.Seconds: return Time.frameCount > c.waitFrame && Time.timeNow >= c.waitTime - 1e-9;
                case Coroutine.Wait.Custom:
                    if (Time.frameCount <= c.waitFrame) return false;
                    try { return !((CustomYieldInstruction)c.waitObject).keepWaiting; }
                    catch (Exception ex) { Debug.LogException(ex, c.owner); Finish(c); return false; }
                case Coroutine.Wait.Async: return Time.frameCount > c.waitFrame && ((AsyncOperation)c.waitObject).isDone;
                case Coroutine.Wait.Routine: return ((Coroutine)c.waitObject).finished;
                default: return false;
            }
        }

        /// <summary>Resumes coroutines waiting for the next frame, seconds, custom instructions, operations and other coroutines.</summary>
        internal static void ResumeFrame()
        {
            foreach (Coroutine c in active.ToArray())
                if (!c.finished && c.wait != Coroutine.Wait.FixedUpdate && c.wait != Coroutine.Wait.EndOfFrame && Ready(c) && !c.finished) Advance(c);
        }

        internal static void ResumeFixed()
        {
            foreach (Coroutine c in active.ToArray())
                if (!c.finished && c.wait == Coroutine.Wait.FixedUpdate && Engine.fixedStepCount > c.waitFixedCount) Advance(c);
        }

        internal static void ResumeEndOfFrame()
        {
            foreach (Coroutine c in active.ToArray())
                if (!c.finished && c.wait == Coroutine.Wait.EndOfFrame && Time.frameCount >= c.waitFrame) Advance(c);
        }

        /// <summary>Fires completed on operations (such as web requests) that finished on their own.</summary>
        internal static void PollOperations()
        {
            foreach (AsyncOperation op in pendingOperations.ToArray())
                if (op.isDone && !op.CompletedFired) op.FireCompleted();
        }

        internal static void StopOwner(MonoBehaviour owner)
        {
            for (int i = active.Count - 1; i >= 0; i--)
                if (i < active.Count && ReferenceEquals(active[i].owner, owner)) Finish(active[i]);
        }

        internal static void Clear()
        {
            active.Clear();
            pendingOperations.Clear();
        }
    }
}
