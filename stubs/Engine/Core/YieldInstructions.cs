// Stand-in for Unity's yield instructions and Coroutine handle (the engine is not rebuilt here); EngineLoop resumes on them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>The handle StartCoroutine gives; the running state the frame loop steps.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal int yieldFrame;
        internal float resumeTime;
        internal bool done;

        internal Coroutine()
        {
        }

        /// <summary>Runs until the next yield; a yielded IEnumerator runs nested until its MoveNext answers false.</summary>
        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    if (done) return;
                    // The parent resumes on the next frame, so re-yielding a finished enumerator cannot spin.
                    waitingOn = null;
                    yieldFrame = Time.frameCount;
                    return;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator)
                {
                    stack.Push((IEnumerator)yielded);
                    continue;
                }
                waitingOn = yielded;
                yieldFrame = Time.frameCount;
                if (yielded is WaitForSeconds) resumeTime = Time.time + ((WaitForSeconds)yielded).seconds;
                return;
            }
        }

        /// <summary>Whether what it waits on is over; end-of-frame waits are over only in the end-of-frame pass.</summary>
        internal bool Ready(bool endOfFrame)
        {
            if (waitingOn is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (waitingOn is Coroutine) return ((Coroutine)waitingOn).done;
            if (waitingOn is AsyncOperation) return ((AsyncOperation)waitingOn).isDone;
            if (Time.frameCount <= yieldFrame) return false;
            if (waitingOn is WaitForSeconds) return Time.time >= resumeTime;
            return true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A wait the frame loop checks each frame through keepWaiting (it is run as a nested IEnumerator).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !_predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitWhile(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return _predicate(); }
        }
    }

    /// <summary>A running engine job (scene load, web request); stand-in code of this assembly completes it.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }

        internal void Complete()
        {
            if (isDone) return;
            isDone = true;
        }
    }
}
