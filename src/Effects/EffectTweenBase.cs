/*
 * Drives a tween effect from an EffectAction in a fixed order. Set must run before Push, because
 * Push and OnFinish read the stored action. Push then waits the delay in a coroutine, calls
 * BeforeAction to place the object and calls OnAction to start the tween. A subclass calls
 * OnFinish when its tween ends.
 */
using System.Collections;
using UnityEngine;
using Quarelio.Tween;

namespace Quarelio.Unity.Effects
{
    /// <summary>
    /// Base of the effects: Set copies an EffectAction's settings, Push runs the effect after the
    /// action's delay, OnFinish calls the action's callback.
    /// </summary>
    public abstract class EffectTweenBase<TSelf, TValue> : QuarelioComponent where TSelf : EffectTweenBase<TSelf, TValue>
    {
        protected GameObject @object;
        protected TValue from;
        protected TValue to;
        protected float time;
        protected LeanTweenType tweenType;

        private EffectAction action;

        public TSelf Set(EffectAction action)
        {
            this.action = action;
            @object = action.@object;
            // GetValue turns the action's Vector3 values into the subclass's TValue. EffectShake,
            // for example, returns them unchanged.
            from = GetValue(action.from);
            to = GetValue(action.to);
            time = action.time;
            tweenType = action.tweenType;
            return (TSelf)this;
        }

        public void Push()
        {
            // Unless the action forbids it, the running tween is stopped first so that two tweens
            // do not fight over the same object.
            if (!action.dontStopCurrentTween)
                Stop();
            StartCoroutine(DoPush(action.delay));
        }

        private IEnumerator DoPush(float delay)
        {
            // With a delay of zero or less there is no yield, so BeforeAction and OnAction run
            // inside the StartCoroutine call itself, in the same frame.
            if (delay > 0)
                yield return new WaitForSeconds(delay);
            BeforeAction();
            OnAction();
        }

        protected void OnFinish()
        {
            if (action != null && action.callback != null)
                action.callback();
        }

        public abstract void Stop();

        protected abstract void BeforeAction();

        protected abstract void OnAction();

        protected abstract TValue GetValue(Vector3 v);
    }
}
