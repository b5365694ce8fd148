using System;
using System.Collections;
using UnityEngine;

namespace Quarelio.Threading.Tasks
{
    /// <summary>
    /// Runs an action later through a coroutine on the given MonoBehaviour, so it stops with it.
    /// </summary>
    public static class ActionWaitExtension
    {
        /// <summary>
        /// Runs the action after that many seconds of game time. With runNowIfDue and no time to
        /// wait it runs at once and null is returned; otherwise a frame later at the earliest.
        /// </summary>
        public static Coroutine ActionWaitTime(this MonoBehaviour behaviour, float seconds, Action action, bool runNowIfDue = false)
        {
            if (runNowIfDue && seconds <= 0)
            {
                action();
                return null;
            }
            return behaviour.StartCoroutine(WaitTime(seconds, action));
        }

        /// <summary>
        /// Runs the action on the first frame the predicate holds. With runNowIfDue and the
        /// predicate already true it runs at once and null is returned.
        /// </summary>
        public static Coroutine ActionWaitUntil(this MonoBehaviour behaviour, Func<bool> predicate, Action action, bool runNowIfDue = false)
        {
            if (runNowIfDue && predicate())
            {
                action();
                return null;
            }
            return behaviour.StartCoroutine(WaitUntil(predicate, action));
        }

        private static IEnumerator WaitTime(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        private static IEnumerator WaitUntil(Func<bool> predicate, Action action)
        {
            yield return new WaitUntil(predicate);
            action();
        }
    }
}
