/*
 * Gives one static access point to shared services. Some properties pass through to existing
 * singleton instances. Others create their handler on first use and keep it in a static field.
 * RESTful keeps one API object for each type, keyed by the type's short name.
 */
using System.Collections.Generic;
using Quarelio.Unity.Network.Http;
using Quarelio.Unity.Network.Socket;
using Quarelio.Unity.Threading;

namespace Quarelio.Unity
{
    public static partial class ModuleHandler
    {
        #region Base Services

        public static ThreadHandler Thread
        {
            get { return ThreadHandler.Instance; }
        }

        public static SocketHandler Socket
        {
            get { return SocketHandler.Instance; }
        }

        public static HttpHandler Web
        {
            get { return HttpHandler.Instance; }
        }

        #endregion

        #region RESTful APIs

        /// <summary>
        /// Filled only by RESTful and keyed by Type.Name, which has no namespace.
        /// </summary>
        private static Dictionary<string, API.BaseAPI> _apis = new Dictionary<string, API.BaseAPI>();

        public static T RESTful<T>() where T : API.BaseAPI, new()
        {
            var type = typeof(T);

            // For a given T, the instance is created on the first call only, and every later call
            // returns the stored object.
            if (_apis.ContainsKey(type.Name)) return (T) _apis[type.Name];

            var newAPI = new T();
            _apis.Add(type.Name, newAPI);
            return newAPI;
        }

        #endregion

        #region Extensions


        private static CacheImage.CacheImageHandler _cacheImage;

        public static CacheImage.CacheImageHandler Image
        {
            get
            {
                // Created on first read, so this handler's constructor runs only when some code
                // first asks for Image. The other lazy properties below work the same way.
                if (_cacheImage == null)
                {
                    _cacheImage = new CacheImage.CacheImageHandler();
                }

                return _cacheImage;
            }
        }

        private static DeviceInfo.DeviceInfoService _deviceInfo;

        public static DeviceInfo.DeviceInfoService DeviceInfo
        {
            get
            {
                if (_deviceInfo == null)
                {
                    _deviceInfo = new DeviceInfo.DeviceInfoService();
                }

                return _deviceInfo;
            }
        }

        public static Dialog.DialogService Dialog
        {
            // Like Thread, Socket and Web, this is not cached here, so each read asks the
            // singleton for Instance.
            get { return Quarelio.Unity.Dialog.DialogService.Instance; }
        }


        private static Social.SocialHandler _social;

        public static Social.SocialHandler Social
        {
            get
            {
                if (_social == null) _social = new Social.SocialHandler();
                return _social;
            }
        }

        private static Advertising.AdsHandler _ads;

        public static Advertising.AdsHandler Ads
        {
            get
            {
                if (_ads == null) _ads = new Advertising.AdsHandler();
                return _ads;
            }
        }

        private static Analytic.AnalyticHandler _analytic;

        public static Analytic.AnalyticHandler Analytic
        {
            get
            {
                if (_analytic == null) _analytic = new Analytic.AnalyticHandler();
                return _analytic;
            }
        }

        #endregion
    }
}
