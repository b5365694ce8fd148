/*
 * Defines waits that a coroutine yields and that Unity steps as nested enumerators. MoveNext
 * returns true while IsDone is false, so each wait lasts until its condition holds. Current is
 * always null. EsWaitBreak is done at once, and it is also the value EsCoroutine's wrapper looks
 * for to end a routine.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Quarelio.Unity
{
    public abstract class EsYieldExpression : IEnumerator
    {
        public abstract bool IsDone();

        public virtual object Current
        {
            get { return null; }
        }

        public virtual bool MoveNext()
        {
            return !IsDone();
        }

        public virtual void Reset()
        {
        }
    }


    public class EsWaitBreak : EsYieldExpression
    {
        public override bool IsDone()
        {
            return true;
        }
    }

    public class EsWaitWhile : EsYieldExpression
    {
        private Func<bool> _predicate;

        public EsWaitWhile(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool IsDone()
        {
            // Waiting lasts while the predicate returns true.
            return !_predicate();
        }
    }

    public class EsWaitSeconds : EsYieldExpression
    {
        private float _seconds;
        private float _startTime;

        public EsWaitSeconds(float seconds)
        {
            _seconds = seconds;
            // The clock starts at construction, not at the first yield, so time spent before the
            // wait is yielded counts toward it. realtimeSinceStartup keeps running while
            // Time.timeScale is zero.
            _startTime = Time.realtimeSinceStartup;
        }

        public override bool IsDone()
        {
            return Time.realtimeSinceStartup - _startTime >= _seconds;
        }
    }

    public class EsWaitSecondsRealtime : EsYieldExpression
    {
        private float _seconds;
        private float _startTime;

        public EsWaitSecondsRealtime(float seconds)
        {
            _seconds = seconds;
            _startTime = Time.realtimeSinceStartup;
        }

        public override bool IsDone()
        {
            float t = Time.realtimeSinceStartup;
            // This test is strict, so even a 0-second wait needs some real time to pass.
            // EsWaitSeconds, by contrast, ends on equality.
            if (t - _startTime > _seconds) return true;
            return false;
        }
    }
}
