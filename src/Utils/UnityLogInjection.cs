/*
 * Routes each method of the injected logging interface to the Unity console call of matching
 * severity, passing the message or exception straight through. Debug.LogException keeps the
 * exception's stack trace.
 */
using Quarelio.Common.Injection;
using System;
using UnityEngine;

namespace Quarelio.Unity.Utils
{
    public class UnityLogInjection : IQuarelioLogsInjection
    {
        public bool IsDisable { get; set; }

        public void Error(object message, int frame = 0)
        {
            UnityEngine.Debug.LogError(message);
        }
        public void Exception(Exception e, int frame = 0)
        {
            UnityEngine.Debug.LogException(e);
        }
        public void Info(object message, int frame = 0)
        {
            UnityEngine.Debug.Log(message);
        }
        public void Warning(object message, int frame = 0)
        {
            UnityEngine.Debug.LogWarning(message);
        }
    }
}
