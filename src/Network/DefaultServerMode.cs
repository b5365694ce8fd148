using System.Collections.Generic;

namespace Quarelio.Unity.Network
{
    /// <summary>
    /// A server address as AppSetting gives it (domain, port, protocol), with no extra info.
    /// </summary>
    public class DefaultServerMode : AbstractServerMode
    {
        public DefaultServerMode(string domain, int port, Protocols protocol) : base(domain, port, protocol)
        {
            _extraInfo = new Dictionary<string, object>();
        }
    }
}
