// Stand-in for the Unity engine's coroutines and yield instructions: a coroutine runs to its first
// yield at once, then resumes after the next Update (null), after scaled seconds (WaitForSeconds),
// at the end of the frame (WaitForEndOfFrame), when a nested coroutine ends, or when an awaited
// operation is done (isDone / keepWaiting).
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator root;
        internal readonly string methodName;
        internal bool done;
        object waitFor;
        float resumeAt;
        int yieldedFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            this.owner = owner; root = routine; methodName = name;
            stack.Push(routine);
        }

        internal void Stop() { done = true; owner.coroutines.Remove(this); }

        internal bool Ready(bool endOfFrame)
        {
            if (!owner) { Stop(); return false; }
            object w = waitFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w == null) return Time.frameCount > yieldedFrame;
            if (w is WaitForSeconds) return Time.time >= resumeAt;
            if (w is Coroutine c) return c.done;
            PropertyInfo p = w.GetType().GetProperty("keepWaiting");
            if (p != null) return !(bool)p.GetValue(w);
            p = w.GetType().GetProperty("isDone");
            // Any other yielded object, such as a number, counts as ready at once, so it can
            // resume in the same frame it was yielded in, while Unity waits one frame for it, as
            // for null.
            return p == null || (bool)p.GetValue(w);
        }

        internal void Run()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved = false;
                try { moved = top.MoveNext(); }
                catch (System.Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waitFor = y;
                yieldedFrame = Time.frameCount;
                if (y is WaitForSeconds s) resumeAt = Time.time + s.seconds;
                return;
            }
        }
    }
}
