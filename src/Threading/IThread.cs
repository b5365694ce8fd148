/*
 * Threading contract: queue work on the main thread with an optional delay, run async with an
 * optional wait condition, and run coroutines.
 */
using System;
using System.Collections;

namespace Quarelio.Unity.Threading {
	public interface IThread {
		void QueueOnMainThread (Action action);
		void QueueOnMainThread (Action action, float time);
		void RunAsync (Action a, Func<bool> waitWhile = null);
		void RunCoroutine (IEnumerator method);
	}
}
