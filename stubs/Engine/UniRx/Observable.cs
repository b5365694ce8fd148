// Stand-in for UniRx (replaced by this small Quarelio.UniRx): per-frame observables, TakeUntilDestroy, Subscribe and MainThreadDispatcher.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Quarelio.UniRx
{
    public static class Observable
    {
        /// <summary>Emits 0, 1, 2 ... once per frame, from the dispatcher's Update.</summary>
        public static IObservable<long> EveryUpdate()
        {
            return new FrameObservable(false);
        }

        /// <summary>Emits 0, 1, 2 ... once per frame, from the dispatcher's LateUpdate.</summary>
        public static IObservable<long> EveryLateUpdate()
        {
            return new FrameObservable(true);
        }

        /// <summary>Passes values on until the component is destroyed, then completes and stops its source.</summary>
        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, Component target)
        {
            return new TakeUntilDestroyObservable<T>(source, target);
        }

        /// <summary>Passes values on until the object is destroyed, then completes and stops its source.</summary>
        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, GameObject target)
        {
            return new TakeUntilDestroyObservable<T>(source, target);
        }

        /// <summary>Calls onNext with each value; disposing the result stops it.</summary>
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new ActionObserver<T>(onNext));
        }
    }

    /// <summary>Runs coroutines on a hidden object kept across scene loads.</summary>
    public static class MainThreadDispatcher
    {
        public static Coroutine StartCoroutine(IEnumerator routine)
        {
            return DispatcherRunner.Instance.StartCoroutine(routine);
        }
    }

    internal sealed class DispatcherRunner : MonoBehaviour
    {
        private static DispatcherRunner instance;

        internal readonly List<Action> updateCalls = new List<Action>();
        internal readonly List<Action> lateUpdateCalls = new List<Action>();

        /// <summary>The live runner, made (again) when missing or destroyed.</summary>
        internal static DispatcherRunner Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("MainThreadDispatcher");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<DispatcherRunner>();
                }
                return instance;
            }
        }

        private void Update()
        {
            foreach (var call in updateCalls.ToArray())
                call();
        }

        private void LateUpdate()
        {
            foreach (var call in lateUpdateCalls.ToArray())
                call();
        }
    }

    internal sealed class FrameObservable : IObservable<long>
    {
        private readonly bool late;

        internal FrameObservable(bool late)
        {
            this.late = late;
        }

        public IDisposable Subscribe(IObserver<long> observer)
        {
            long frame = 0;
            Action call = () => observer.OnNext(frame++);
            var runner = DispatcherRunner.Instance;
            var calls = late ? runner.lateUpdateCalls : runner.updateCalls;
            calls.Add(call);
            return new ActionDisposable(() => calls.Remove(call));
        }
    }

    /// <summary>
    /// The target is checked with Unity's null test on each value, so the stream ends at the first value after the
    /// object was destroyed (the end of the frame Destroy was called in).
    /// </summary>
    internal sealed class TakeUntilDestroyObservable<T> : IObservable<T>
    {
        private readonly IObservable<T> source;
        private readonly UnityEngine.Object target;

        internal TakeUntilDestroyObservable(IObservable<T> source, UnityEngine.Object target)
        {
            this.source = source;
            this.target = target;
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            IDisposable upstream = null;
            bool done = false;
            Action stop = () =>
            {
                done = true;
                if (upstream != null)
                    upstream.Dispose();
            };
            upstream = source.Subscribe(new ActionObserver<T>(value =>
            {
                if (done)
                    return;
                if (target == null)
                {
                    stop();
                    observer.OnCompleted();
                    return;
                }
                observer.OnNext(value);
            }));
            if (done)
                upstream.Dispose();
            return new ActionDisposable(stop);
        }
    }

    internal sealed class ActionObserver<T> : IObserver<T>
    {
        private readonly Action<T> onNext;

        internal ActionObserver(Action<T> onNext)
        {
            this.onNext = onNext;
        }

        public void OnNext(T value)
        {
            onNext(value);
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
            throw error;
        }
    }

    internal sealed class ActionDisposable : IDisposable
    {
        private Action dispose;

        internal ActionDisposable(Action dispose)
        {
            this.dispose = dispose;
        }

        public void Dispose()
        {
            if (dispose != null)
                dispose();
            dispose = null;
        }
    }
}
