/*
 * Forwards each message to the log service in QuarelioInjection.Logs. The service is looked up
 * again on every call, so a later registration or a change to IsDisable takes effect on the next
 * message.
 */
using System;
using Quarelio.Common.Configuration;
using Quarelio.Common.Injection;

namespace Quarelio.Unity.Core
{
    /// <summary>
    /// Writes through QuarelioInjection.Logs; nothing is written when none is registered or it is
    /// disabled.
    /// </summary>
    public static class Log
    {
        public static void Info(object message)
        {
            Target?.Info(message);
        }

        public static void Warning(object message)
        {
            Target?.Warning(message);
        }

        public static void Error(object message)
        {
            Target?.Error(message);
        }

        public static void Exception(Exception e)
        {
            Target?.Exception(e);
        }

        private static IQuarelioLogsInjection Target
        {
            get
            {
                // The service is read once into a local, so the null check, the IsDisable test and
                // the returned value all refer to the same instance.
                var logs = QuarelioInjection.Logs;
                return logs != null && !logs.IsDisable ? logs : null;
            }
        }
    }
}
