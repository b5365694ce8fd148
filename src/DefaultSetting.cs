/*
 * Provides client settings for the Unity runtime: it maps the current Unity platform, device id,
 * network reachability and screen size into the values the interface asks for. The socket and HTTP
 * server modes are passed in through the constructor, and their getters throw until a non-null
 * mode has been supplied. The screen rectangle is captured lazily on first read and then cached.
 */
using Quarelio.Unity.Network;
using UnityEngine;

namespace Quarelio.Unity
{
    internal class DefaultSetting : IQuarelioClientSettings
    {
        bool _isDebug = false;
        IServerMode _serverConfigSocket = null;

        public bool IsDebug
        {
            get
            {
                return _isDebug;
            }
            set
            {
                _isDebug = value;
            }
        }

        public EPlatform Platform
        {
            get
            {
                // Mapped from Application.platform every time it is read; each player family
                // collapses to one EPlatform value, for example all three WSA architectures give
                // WindowPhone.
                switch (Application.platform)
                {
                    case RuntimePlatform.Android: return EPlatform.Android;
                    case RuntimePlatform.IPhonePlayer: return EPlatform.iOS;
                    case RuntimePlatform.WebGLPlayer: return EPlatform.WebGL;

                    case RuntimePlatform.LinuxPlayer:
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.OSXPlayer: return EPlatform.Standalone;

                    case RuntimePlatform.WSAPlayerARM:
                    case RuntimePlatform.WSAPlayerX64:
                    case RuntimePlatform.WSAPlayerX86: return EPlatform.WindowPhone;

                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.WindowsEditor:
                    case RuntimePlatform.LinuxEditor:return EPlatform.Editor;

                    // Any platform not listed, including consoles, is reported as Editor.
                    default:return EPlatform.Editor;
                }
            }
        }

        public IServerMode ServerModeHttp
        {
            // Throws NotImplementedException instead of returning null, so callers fail at the
            // first read if the constructor or setter was given null.
            get => _serverConfigHttp == null ? throw new System.NotImplementedException("Server Http not yet Init. Please setup before use. Thanks!"):_serverConfigHttp;
            set => _serverConfigHttp = value;
        }

        public IServerMode ServerModeSocket
        {
            get => _serverConfigSocket == null ? throw new System.NotImplementedException("Server Socket not yet Init. Please setup before use. Thanks!") : _serverConfigSocket;
            set => _serverConfigSocket = value;
        }

        public string UniqueDeviceIdentification
        {
            get
            {
                // Unity's per-device identifier; its format and stability depend on the platform.
                return SystemInfo.deviceUniqueIdentifier;
            }
        }

        /// <summary>
        /// Has implemented in UnityClient
        /// </summary>
        public string CachePath
        {
            get
            {
                // Delegates to the injected common configuration on each read rather than storing
                // a path here.
                return Common.Configuration.QuarelioInjection.Configuration.CachePath;
            }
        }

        /// <summary>
        /// Network status
        /// </summary>
        public ENetworkDataType NetworkDataState
        {
            get
            {
                // Maps reachability to None when there is no connection, LocalArea for LAN,
                // MobileData for carrier data and Unknown otherwise.
                return Application.internetReachability == NetworkReachability.NotReachable ? ENetworkDataType.None : Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ? ENetworkDataType.LocalArea : Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ? ENetworkDataType.MobileData : ENetworkDataType.Unknown;

            }
        }
        
        /// <summary>
        /// If using Application, set only 2 element (Height, Width)
        /// If using Screen, that 4 element (X, Y, Width, Height)
        /// </summary>
        public int[] RectScreen
        {
            get
            {
                // Filled once from Screen.width and Screen.height as { 0, 0, width, height };
                // later resizes are not reflected unless a new array is assigned, and assigning
                // null makes the next read capture the screen again.
                if (_rect == null)
                {
                    _rect = new int[]
                    {
                        0,
                        0,
                        Screen.width,
                        Screen.height
                    };
                }
                return _rect;
            }
            set
            {
                _rect = value;
            }
        }
        private int[] _rect = null;
        private IServerMode _serverConfigHttp = null;

        /// <summary>
        /// Either mode may be null here; the error appears only when the matching property is later
        /// read.
        /// </summary>
        public DefaultSetting(IServerMode socketMode, IServerMode httpMode)
        {
            _serverConfigSocket = socketMode;
            _serverConfigHttp = httpMode;

            // Runs after both modes are stored.
            Init();
        }

        public void Init()
        {
        }
    }
}
