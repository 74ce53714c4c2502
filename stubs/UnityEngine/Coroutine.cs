// Stand-in for the Unity engine's coroutines and yield instructions: a coroutine advances once a
// frame and waits on nested enumerators, other coroutines, WaitForEndOfFrame and WaitForSeconds.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float until;

        public WaitForSeconds(float seconds)
        {
            until = Time.time + seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly string methodName;
        object waiting;
        int lastFrame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        bool Waiting(bool endOfFrame)
        {
            // The end-of-frame pass resumes only WaitForEndOfFrame; every other wait (null too)
            // resumes in a frame's update pass.
            if (endOfFrame != (waiting is WaitForEndOfFrame)) return true;
            switch (waiting)
            {
                case WaitForSeconds w: return Time.time < w.until;
                case Coroutine c: return !c.done;
                default: return false;
            }
        }

        /// <summary>
        /// Runs the routine until its next wait; endOfFrame is true in the end-of-frame pass.
        /// </summary>
        internal void Step(bool endOfFrame)
        {
            if (done || Waiting(endOfFrame) || (!endOfFrame && lastFrame == Time.frameCount)) return;
            if (!endOfFrame) lastFrame = Time.frameCount;
            waiting = null;
            while (stack.Count > 0 && !done)
            {
                bool moved;
                try
                {
                    moved = stack.Peek().MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    continue;
                }
                var current = stack.Peek().Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waiting = current;
                return;
            }
            if (stack.Count == 0) Stop();
        }
    }
}
