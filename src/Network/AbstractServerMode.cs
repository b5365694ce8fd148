/*
 * Stores a server's domain, port and protocol and builds base URLs of the form domain:port,
 * optionally followed by /api, with no scheme added; subclasses may override the virtual members
 * and fill the extra-info dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quarelio.Unity.Network
{
    public abstract class AbstractServerMode : IServerMode
    {
        /// <summary>
        /// 协议
        /// </summary>
        protected Protocols _protocol;
        /// <summary>
        /// 域名
        /// </summary>
        protected string _domain;
        /// <summary>
        /// 端口
        /// </summary>
        protected int _port;
        /// <summary>
        /// 额外信息(各自实现类自定义)
        /// </summary>
        protected Dictionary<string, object> _extraInfo;

        /// <summary>
        /// A null or empty domain falls back to the loopback address 127.0.0.1.
        /// </summary>
        protected AbstractServerMode(string domain, int port, Protocols protocol)
        {
            this._port = port;
            if (!string.IsNullOrEmpty(domain)) this._domain = domain;
            else this._domain = "127.0.0.1";
            this._protocol = protocol;
        }

        public virtual string Domain
        {
            get
            {
                return _domain;
            }
        }

        public virtual int Port
        {
            get
            {
                return _port;
            }
        }

        public virtual Protocols Protocol
        {
            get
            {
                return _protocol;
            }
        }

        public virtual string GetBaseUrl()
        {
            // Uses the domain field but the virtual Port property, so an overridden Port changes
            // the URL while an overridden Domain does not.
            return $"{_domain}:{Port}";
        }

        public virtual string GetBaseUrl(string api)
        {
            return $"{GetBaseUrl()}/{api}";
        }

        public virtual object GetExtraInfo(string key)
        {
            // An absent key yields null.
            return _extraInfo.ContainsKey(key) ? _extraInfo[key] : null;
        }
    }
}
