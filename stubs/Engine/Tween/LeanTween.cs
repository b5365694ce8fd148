// Stand-in for LeanTween (replaced by this small Quarelio.Tween): linear tweens of local position, rotation, scale, UI alpha or a value, advanced each frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quarelio.Tween
{
    /// <summary>Unknown is the unset value (EffectAction turns it into linear; here it also runs linear).</summary>
    public enum LeanTweenType
    {
        Unknown,
        linear
    }

    /// <summary>
    /// Each tween captures its start value when made, advances by Time.deltaTime in a hidden runner's Update, writes the
    /// value, and at the end calls its completion. A time of 0 writes the end value at once (completion next frame).
    /// A tween whose object was destroyed is dropped without completion.
    /// </summary>
    public static class LeanTween
    {
        public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
        {
            var t = gameObject.transform;
            return Vector(gameObject, t.localPosition, to, time, v => t.localPosition = v);
        }

        public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
        {
            var t = gameObject.transform;
            return Vector(gameObject, t.localScale, to, time, v => t.localScale = v);
        }

        /// <summary>Tweens the local Euler angles component by component, each turning the short way to its target.</summary>
        public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
        {
            var t = gameObject.transform;
            Vector3 from = t.localEulerAngles;
            // Each axis starts at the equal angle nearest its target: 315 against 90 starts at -45.
            for (int i = 0; i < 3; i++)
                from[i] = to[i] + ((from[i] - to[i]) % 360f + 540f) % 360f - 180f;
            return Vector(gameObject, from, to, time, v => t.localEulerAngles = v);
        }

        private static LTDescr Vector(GameObject gameObject, Vector3 from, Vector3 to, float time, Action<Vector3> set)
        {
            return TweenRunner.Add(new LTDescr(gameObject, time, v => set(Vector3.LerpUnclamped(from, to, v))));
        }

        /// <summary>Tweens the colour alpha of the Graphics on the object and its children, from the first one's alpha.</summary>
        public static LTDescr alpha(RectTransform rectTrans, float to, float time)
        {
            var gameObject = rectTrans.gameObject;
            var graphics = gameObject.GetComponentsInChildren<Graphic>();
            float from = graphics.Length > 0 ? graphics[0].color.a : 1f;
            return TweenRunner.Add(new LTDescr(gameObject, time, v =>
            {
                foreach (var graphic in graphics)
                {
                    if (graphic == null)
                        continue;
                    Color c = graphic.color;
                    c.a = from + (to - from) * v;
                    graphic.color = c;
                }
            }));
        }

        /// <summary>Calls callOnUpdate each frame with the value between from and to, tied to gameObject for cancel.</summary>
        public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
        {
            return TweenRunner.Add(new LTDescr(gameObject, time, v => callOnUpdate(from + (to - from) * v)));
        }

        /// <summary>Stops every tween on the object, without completion.</summary>
        public static void cancel(GameObject gameObject)
        {
            TweenRunner.tweens.RemoveAll(tween => tween.target == gameObject);
        }
    }

    public class LTDescr
    {
        internal readonly GameObject target;
        internal readonly float time;
        internal float elapsed;
        internal Action onComplete;
        private readonly Action<float> apply;

        internal LTDescr(GameObject target, float time, Action<float> apply)
        {
            this.target = target;
            this.time = time;
            this.apply = apply;
            if (time <= 0)
                apply(1f);
        }

        /// <summary>Every type here eases linearly.</summary>
        public LTDescr setEase(LeanTweenType easeType)
        {
            return this;
        }

        public LTDescr setOnComplete(Action onComplete)
        {
            this.onComplete = onComplete;
            return this;
        }

        /// <summary>Advances by dt; true when the tween has reached its end.</summary>
        internal bool Advance(float dt)
        {
            elapsed += dt;
            float t = time <= 0 ? 1f : Mathf.Clamp01(elapsed / time);
            apply(t);
            return t >= 1f;
        }
    }

    internal sealed class TweenRunner : MonoBehaviour
    {
        internal static readonly List<LTDescr> tweens = new List<LTDescr>();
        private static TweenRunner instance;

        internal static LTDescr Add(LTDescr tween)
        {
            if (instance == null)
            {
                var go = new GameObject("LeanTween");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            tweens.Add(tween);
            return tween;
        }

        private void Update()
        {
            foreach (var tween in tweens.ToArray())
            {
                if (!tweens.Contains(tween))
                    continue;
                if (tween.target == null)
                {
                    tweens.Remove(tween);
                    continue;
                }
                if (tween.Advance(Time.deltaTime))
                {
                    tweens.Remove(tween);
                    if (tween.onComplete != null)
                        tween.onComplete();
                }
            }
        }
    }
}
