/*
 * Exposes Loom's static threading helpers through the IThread interface as one shared instance.
 * Reading Instance calls Loom.Initialize every time before returning it, and each method passes
 * its arguments to Loom unchanged.
 */
using System;
using System.Collections;
using Quarelio.Unity.Utils;

namespace Quarelio.Unity.Threading
{
    /// <summary>
    /// IThread over Loom's static methods.
    /// </summary>
    public class ThreadHandler : IThread
    {
        /// <summary>
        /// Created on the class's first use. A ThreadHandler obtained with new, or kept from an
        /// earlier read, does not trigger the Initialize call.
        /// </summary>
        private static readonly ThreadHandler _instance = new ThreadHandler();

        /// <summary>
        /// Makes sure the Loom object exists first (RunCoroutine needs it).
        /// </summary>
        public static ThreadHandler Instance
        {
            get
            {
                Loom.Initialize();
                return _instance;
            }
        }

        public void QueueOnMainThread(Action action)
        {
            Loom.QueueOnMainThread(action);
        }

        public void QueueOnMainThread(Action action, float time)
        {
            Loom.QueueOnMainThread(action, time);
        }

        public void RunAsync(Action a, Func<bool> waitWhile = null)
        {
            Loom.RunAsync(a, waitWhile);
        }

        public void RunCoroutine(IEnumerator method)
        {
            Loom.RunCoroutine(method);
        }
    }
}
