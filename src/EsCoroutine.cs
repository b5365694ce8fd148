/*
 * Runs coroutines inside a wrapper that can pause them or cut them short. StartIE maps each caller
 * enumerator to its wrapper so that StopIE can find the running routine. The wrapper removes its
 * own entry when it ends. IsPause and IsBreak are shared by every wrapped routine at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Quarelio.Unity
{
    public class EsCoroutine : Singleton<EsCoroutine>
    {
        public bool IsBreak = false;
        public bool IsPause = false;

        private readonly Dictionary<IEnumerator, IEnumerator> _enumerators =
            new Dictionary<IEnumerator, IEnumerator>();

        public Coroutine StartIE(IEnumerator enumerator)
        {
            var routine = Routine(enumerator);
            _enumerators[enumerator] = routine;
            return StartCoroutine(routine);
        }

        public void StopIE(IEnumerator enumerator)
        {
            if (_enumerators.ContainsKey(enumerator))
            {
                var value = _enumerators[enumerator];
                _enumerators.Remove(enumerator);
                StopCoroutine(value);
                value = null;
            }
        }

        public IEnumerator Routine(IEnumerator coroutine)
        {
            // A new routine resets IsBreak, which also withdraws a break that running routines
            // have not yet seen.
            if (IsBreak) IsBreak = false;
            while (true)
            {
                // While paused the inner routine does not advance, and its last yielded value is
                // yielded again each frame. The routine ends with the inner one.
                if (!IsPause && !coroutine.MoveNext()) break;
                var yielded = coroutine.Current;
                // A yielded EsWaitBreak ends the routine at once and is never passed on to Unity.
                if (IsBreak || yielded != null && yielded.GetType() == typeof(EsWaitBreak))
                {
                    break;
                }

                yield return yielded;
            }
            _enumerators.Remove(coroutine);
        }
    }
}
