using UnityEngine;
using Quarelio.Tween;

namespace Quarelio.Unity.Effects
{
    /// <summary>
    /// Shakes the object's local position around from, by a random offset within plus or minus
    /// to on each axis, for time seconds, and puts it back at from at the end.
    /// </summary>
    public class EffectShake : EffectTweenBase<EffectShake, Vector3>
    {
        public override void Stop()
        {
            if (@object != null)
            {
                LeanTween.cancel(@object);
            }
        }

        protected override void BeforeAction()
        {
            if (@object != null)
            {
                @object.transform.localPosition = from;
            }
        }

        protected override void OnAction()
        {
            if (@object != null)
            {
                LeanTween.value(@object, Shake, 0f, 1f, time)
                    .setOnComplete(() =>
                    {
                        @object.transform.localPosition = from;
                        OnFinish();
                    });
            }
            else
            {
                OnFinish();
            }
        }

        private void Shake(float value)
        {
            @object.transform.localPosition = from + new Vector3(
                Random.Range(-to.x, to.x),
                Random.Range(-to.y, to.y),
                Random.Range(-to.z, to.z));
        }

        protected override Vector3 GetValue(Vector3 v)
        {
            return v;
        }
    }
}
