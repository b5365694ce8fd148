// Stand-in for Unity's player loop (the engine is not rebuilt here): the host (example, tests) runs frames with Tick or RunUntil.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private class InvokeTimer
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
        }

        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<InvokeTimer> _invokes = new List<InvokeTimer>();
        private static readonly List<KeyValuePair<Object, float>> _destroys = new List<KeyValuePair<Object, float>>();

        /// <summary>Runs one frame: Start, Update, coroutines, Invoke timers, LateUpdate, OnGUI, end-of-frame coroutines, pending destroys.</summary>
        public static void Tick(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            SceneManagement.SceneManager.RunPendingLoads();
            ForEachBehaviour(mb => { if (!mb.started) Lifecycle.Start(mb); });
            // No FixedUpdate runs in this loop, unlike Unity, which calls it on a fixed timestep
            // before Update.
            ForEachBehaviour(mb => { if (mb.started) Lifecycle.Call(mb, "Update"); });
            ResumeCoroutines(false);
            RunInvokes();
            ForEachBehaviour(mb => { if (mb.started) Lifecycle.Call(mb, "LateUpdate"); });
            // OnGUI runs once a frame here, unlike Unity, which calls it several times a frame,
            // once per GUI event.
            ForEachBehaviour(mb => Lifecycle.Call(mb, "OnGUI"));
            ResumeCoroutines(true);
            RunDestroys();
            Input.EndFrame();
        }

        /// <summary>Ticks until done() holds (true) or maxFrames ran (then done()'s answer); sleeps ~1 ms a frame so threads can finish.</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames = 10000, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                Tick(deltaTime);
                Thread.Sleep(1);
            }
            return done();
        }

        /// <summary>Sends OnApplicationFocus(focus) to the active behaviours, as the player does when the app gains or loses focus.</summary>
        public static void SetApplicationFocus(bool focus)
        {
            ForEachBehaviour(mb => Lifecycle.Call(mb, "OnApplicationFocus", focus));
        }

        /// <summary>Enabled MonoBehaviours on active objects, in creation order.</summary>
        private static void ForEachBehaviour(Action<MonoBehaviour> action)
        {
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.onEnabled && !mb.destroyed && go.activeInHierarchy) action(mb);
                }
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            _coroutines.Add(c);
            c.Step();
            if (c.done) _coroutines.Remove(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (c.owner == (object)owner && (match == null || match(c)))
                {
                    c.done = true;
                    _coroutines.Remove(c);
                }
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (c.done || !c.Ready(endOfFrame)) continue;
                c.Step();
            }
            _coroutines.RemoveAll(c => c.done);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            _invokes.Add(new InvokeTimer { owner = owner, method = method, time = Time.time + delay });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            _invokes.RemoveAll(t => t.owner == (object)owner && (method == null || t.method == method));
        }

        private static void RunInvokes()
        {
            foreach (InvokeTimer t in _invokes.ToArray())
            {
                if (t.time > Time.time || !_invokes.Contains(t)) continue;
                _invokes.Remove(t);
                if (Lifecycle.Find(t.owner.GetType(), t.method, 0) == null)
                {
                    Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
                    continue;
                }
                Lifecycle.Call(t.owner, t.method);
            }
        }

        /// <summary>A destroyed component or object drops its coroutines and Invoke timers.</summary>
        internal static void Forget(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            StopCoroutines(mb, null);
            CancelInvokes(mb, null);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            _destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> d in _destroys.ToArray())
            {
                if (d.Value > Time.time) continue;
                _destroys.Remove(d);
                if (d.Key != null) d.Key.DestroyNow();
            }
        }
    }
}
