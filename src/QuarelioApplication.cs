using Quarelio.Common.Configuration;
using Quarelio.Unity.Injection;
using Quarelio.Unity.Network;
using Quarelio.Unity.Utils;

namespace Quarelio.Unity
{
    /// <summary>
    /// Starts the library: registers the injections, builds the client settings from AppSetting
    /// and calls the game's IQuarelioServiceInjection.OnServiceInit.
    /// </summary>
    public class QuarelioApplication : Singleton<QuarelioApplication>
    {
        private static bool _isStarted;
        private static IQuarelioClientSettings _setting;
        private static QuarelioDispatcher _dispatcher;

        /// <summary>
        /// Reading it starts the app when it has not started.
        /// </summary>
        public static IQuarelioClientSettings Setting
        {
            get
            {
                StartApp();
                return _setting;
            }
        }

        /// <summary>
        /// Reading it starts the app when it has not started.
        /// </summary>
        public static QuarelioDispatcher Dispatcher
        {
            get
            {
                StartApp();
                return _dispatcher;
            }
        }

        protected override void Init()
        {
            StartApp();
        }

        private static void StartApp()
        {
            if (_isStarted) return;
            _isStarted = true;

            QuarelioInjection.Configuration = new UnityConfigInjection();
            QuarelioInjection.Logs = new UnityLogInjection();
            QuarelioInjection.Json = new UnityJsonInjection();

            _dispatcher = new QuarelioDispatcher();
            var socketMode = new DefaultServerMode(AppSetting.SocketUrl, AppSetting.SocketPort, AppSetting.SocketProtocol);
            var httpMode = new DefaultServerMode(AppSetting.HttpUrl, AppSetting.HttPort, AppSetting.WebProtocol);
            _setting = new DefaultSetting(socketMode, httpMode);

            // The settings are in place first, so the game's OnServiceInit can already read them.
            var service = ServiceProvider.CreateInjection<IQuarelioServiceInjection>("Assembly-CSharp");
            if (service != null) service.OnServiceInit();
        }
    }
}
