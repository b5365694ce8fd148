using System;
using System.Linq;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Quarelio.UniRx;

namespace Quarelio.Unity.Utils {

	/// <summary>
	/// Hidden object kept across scene loads. Each frame it runs actions queued from any thread,
	/// and it runs work on pool threads, or on coroutines where threads are off.
	/// </summary>
	internal class Loom : MonoBehaviour {
		private const string OBJECT_NAME = "Loom";
		private const int MAX_THREAD_SLEEP = 10;
		private readonly List<Action> _actions = new List<Action>();
		private readonly List<Action> _currentActions = new List<Action>();
		private readonly List<DelayedQueueItem> _delayed = new List<DelayedQueueItem>();
		private readonly List<DelayedQueueItem> _currentDelayed = new List<DelayedQueueItem>();

		static int numThreads;
		private static int MAX_THREADS = 8;
		private static bool initialized;

		static bool isSupportThread = true;
		static bool _isDestroyed = false;

		// Time.time may be read on the main thread only; other threads use the last frame's time.
		static Thread _mainThread;
		static float _frameTime;

		static Loom _current;
		public static Loom Current {
			get {
				Initialize();
				return _current;
			}
		}

		void Awake () {
			_current = this;
			_mainThread = Thread.CurrentThread;
			_frameTime = Time.time;
			initialized = true;
			this.gameObject.isStatic = true;
			this.gameObject.hideFlags = HideFlags.HideAndDontSave;
			DontDestroyOnLoad(this.gameObject);
			
			int workerThreads, iocpThreads;
			ThreadPool.GetMaxThreads(out workerThreads, out iocpThreads);

			// Caps concurrent RunAsync work at half the pool's worker limit, kept within 16 to
			// 800. For example, 32767 workers gives 800 and 20 workers gives 16.
			MAX_THREADS = Mathf.Clamp(workerThreads / 2, 16, 800);
			// On WebGL, RunAsync uses coroutines instead of threads.
			isSupportThread = !(QuarelioApplication.Setting.Platform == EPlatform.WebGL);

			// OnUpdate runs once per frame until this object is destroyed.
			Observable.EveryUpdate()
				.TakeUntilDestroy(this.gameObject)
				.Subscribe(tick => {
					this.OnUpdate();
				});
		}

		#region init

		public static void Initialize() {
			// Once the instance has been destroyed, no new one is created, so Current stays null
			// from then on.
			if (!initialized && !_isDestroyed) {
				initialized = true;
				var g = new GameObject(OBJECT_NAME);
				_current = g.AddComponent<Loom>();
			}
		}

		#endregion

		/// <summary>
		/// Queue an action to be executed by the Loom instance
		/// </summary>
		/// <param name='action'>Action</param>
		public static void QueueOnMainThread(Action action)
		{
			QueueOnMainThread(action, 0f);
		}

		/// <summary>
		/// Queue an action to be executed by the Loom instance after the designated time
		/// </summary>
		/// <param name='action'>Action item.</param>
		/// <param name='time'>Time delay in seconds.</param>
		public static void QueueOnMainThread(Action action, float time)
		{
			// Any nonzero delay goes to the delayed list. A negative delay is already due on the
			// next update.
			if (time != 0) {
				lock (Current._delayed) {
					Current._delayed.Add(new DelayedQueueItem { time = (Thread.CurrentThread == _mainThread ? Time.time : _frameTime) + time, action = action });
				}
			} else {
				lock (Current._actions) {
					Current._actions.Add(action);
				}
			}
		}

		/// <summary>
		/// Run an action asynchronously
		/// </summary>
		/// <param name='action'>Action.</param>
		/// <param name="waitWhile">Custom the action wait for a waitWhile func</param>
		public static void RunAsync (Action action, Func<bool> waitWhile = null) {
			if (waitWhile == null) {
				// Without threads, the action runs on the main thread in a later frame, not in the
				// background.
				if (!isSupportThread) MainThreadDispatcher.StartCoroutine(Current._SafeThread(() => false, action));
				else Current._RunAsync(action);
			} else {
				if (!isSupportThread) MainThreadDispatcher.StartCoroutine(Current._SafeThread(waitWhile, action));
				else Current._RunAsync(() => {
					// Block cho den khi dieu kien thoat
					while (waitWhile()) {
						Thread.Sleep (MAX_THREAD_SLEEP);
						// Polls every 10 ms. It stops waiting if the Loom is gone, but it still
						// runs the action.
						if (null == _current) {
							break;
						}
					}
					action();
				});
			}
		}

		IEnumerator _SafeThread(Func<bool> waitCondition, Action action) {
			yield return new WaitWhile(waitCondition);
			QueueOnMainThread(action);
		}

		void _RunAsync (Action a) {
			// Blocks the caller, checking every 10 ms, while MAX_THREADS actions are running. The
			// slot is taken first and given back when over the cap, so callers cannot overrun it.
			while (Interlocked.Increment (ref numThreads) > MAX_THREADS) {
				Interlocked.Decrement (ref numThreads);
				Thread.Sleep(MAX_THREAD_SLEEP);
			}
			ThreadPool.QueueUserWorkItem (RunAction, a);
		}

		/// <summary>
		/// Exceptions from the action are logged, and the counter is always decremented.
		/// </summary>
		private static void RunAction (object action) {
			try {
				((Action)action) ();
			} catch (Exception e) {
				Debug.LogException(e);
			} finally {
				Interlocked.Decrement (ref numThreads);
			}
		}

		void OnDestroy() {
			// Only the current instance clears the shared state.
			if (_current == this) {
				initialized = false;
				_current = null;
				_isDestroyed = true;
			}
		}

		void OnUpdate() {
			// Snapshot under the lock, then run outside it. Other threads can keep queueing, and
			// anything queued during the run waits for the next frame. An action that throws is
			// logged and the others still run.
			_frameTime = Time.time;
			lock (_actions) {
				_currentActions.Clear();
				_currentActions.AddRange(_actions);
				_actions.Clear();
			}
			foreach(var a in _currentActions) {
				try { a (); } catch (Exception e) { Debug.LogException(e); }
			}
			// Due items are removed under the lock, then run outside it.
			lock (_delayed) {
				_currentDelayed.Clear ();
				_currentDelayed.AddRange (_delayed.Where(d => d.time <= Time.time));
				foreach(var item in _currentDelayed)
					_delayed.Remove (item);
			}
			foreach(var delayed in _currentDelayed) {
				try { delayed.action(); } catch (Exception e) { Debug.LogException(e); }
			}
		}

		public struct DelayedQueueItem {
			public float time;
			public Action action;
		}

		/// <summary>
		/// Runs a coroutine on the UnityMainThread, ensuring that the coroutine will run on Unity's main thread.
		/// </summary>
		public static void RunCoroutine( System.Collections.IEnumerator method ) {
			MainThreadDispatcher.StartCoroutine( _RunIEnumerator(method) );
		}

		/// <summary>
		/// IEnumerator that simply runs another IEnumerator. This allows the coroutine to actually work when passed into
		/// Loom, because the method proper is not actually iterated on the Unity Main Thread, but this very simple method
		/// is. This method exists to allow us to step one past the initial iteration done by the Unity Coroutine Scheduler,
		/// and thereby run any user-defined coroutine.
		/// </summary>
		private static IEnumerator _RunIEnumerator( IEnumerator method ) {
			// Steps the given enumerator and yields each value it produces.
			while( method.MoveNext() ) {
				yield return method.Current;
			}
		}
	}
}
