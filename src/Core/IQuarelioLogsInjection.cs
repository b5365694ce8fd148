using System;

namespace Quarelio.Common.Injection
{
    /// <summary>
    /// Where Log writes; nothing is written while IsDisable is set.
    /// </summary>
    public interface IQuarelioLogsInjection : IInjection
    {
        bool IsDisable { get; set; }

        void Info(object message, int frame = 0);
        void Warning(object message, int frame = 0);
        void Error(object message, int frame = 0);
        void Exception(Exception e, int frame = 0);
    }
}
