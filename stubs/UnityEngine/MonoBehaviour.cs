// Stand-in for UnityEngine's MonoBehaviour, coroutines and yield instructions (Coroutine,
// WaitForSeconds, WaitForSecondsRealtime, WaitUntil, WaitWhile, WaitForEndOfFrame,
// CustomYieldInstruction, AsyncOperation, ResourceRequest).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> routines = new List<Coroutine>();
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            routines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopAllCoroutines() { foreach (var c in routines.ToArray()) c.Stop(); }
        internal override void StopRoutines() { StopAllCoroutines(); }
    }

    public class YieldInstruction { }

    /// A running coroutine: its iterator and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        object waiting;
        int yieldFrame;
        float until;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
        internal bool AtEndOfFrame { get { return waiting is WaitForEndOfFrame; } }

        internal void Stop() { done = true; owner.routines.Remove(this); }

        internal bool Ready
        {
            get
            {
                if (done || Time.frameCount <= yieldFrame && !(waiting is Coroutine) && !(waiting is AsyncOperation)) return false;
                switch (waiting)
                {
                    case WaitForSeconds _: return Time.time >= until;
                    case Coroutine c: return c.done;
                    case AsyncOperation op: return op.isDone;
                    case CustomYieldInstruction y: return !y.keepWaiting;
                    default: return true;
                }
            }
        }

        internal void Step()
        {
            if (done) return;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { Stop(); return; }
            waiting = routine.Current;
            // WaitForEndOfFrame yielded before this frame's end-of-frame phase resumes in it.
            yieldFrame = Time.frameCount - (waiting is WaitForEndOfFrame && !Engine.endOfFrame ? 1 : 0);
            if (waiting is WaitForSeconds w) until = Time.time + w.seconds;
            else if (waiting is WaitForSecondsRealtime r) _ = r.keepWaiting;
            else if (waiting is IEnumerator nested && !(waiting is CustomYieldInstruction)) waiting = owner.StartCoroutine(nested);
            if (waiting is Coroutine c && c.done || waiting is AsyncOperation op && op.isDone) Step();
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1;
                return false;
            }
        }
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

    /// An operation that finishes on a later frame (scene loads, resource loads).
    public class AsyncOperation : YieldInstruction
    {
        internal Action finish;
        bool isDone_;
        public bool isDone { get { return isDone_; } }
        public bool allowSceneActivation { get; set; } = true;

        internal void Complete()
        {
            finish?.Invoke();
            isDone_ = true;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object asset_;
        public Object asset { get { return asset_; } }
    }
}
