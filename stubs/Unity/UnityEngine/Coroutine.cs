// Stand-in for Unity's coroutine types: Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Unity's AsyncOperation also has progress and a completed event; this stub only has the done
    /// flag that isDone reads.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;

        public bool isDone
        {
            get { return IsDone(); }
        }

        internal virtual bool IsDone()
        {
            return done;
        }
    }

    /// <summary>
    /// A running routine with its nested routines on a stack, and what it waits for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly string method;
        object wait;
        float resumeAt;
        int frame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            this.owner = owner;
            this.method = method;
            stack.Push(routine);
        }

        internal bool WaitsForEndOfFrame
        {
            get { return wait is WaitForEndOfFrame; }
        }

        internal bool Ready(bool endOfFrame)
        {
            if (done || endOfFrame != WaitsForEndOfFrame || (!endOfFrame && frame == EngineLoop.frame))
                return false;
            if (wait is WaitForSeconds)
                return Time.time >= resumeAt;
            if (wait is AsyncOperation op)
                return op.isDone;
            if (wait is Coroutine co)
                return co.done;
            return true;
        }

        internal void Stop()
        {
            done = true;
            owner.routines.Remove(this);
        }

        internal void Advance()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done)
                    return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                        Stop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                wait = top.Current;
                frame = EngineLoop.frame;
                if (wait is WaitForSeconds w)
                    resumeAt = Time.time + w.seconds;
                return;
            }
        }
    }
}
