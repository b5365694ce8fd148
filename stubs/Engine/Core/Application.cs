// Stand-in for Unity's UnityEngine.Application (the engine is not rebuilt here): platform, folders and reachability are settable by the host.
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17,
        WSAPlayerX86 = 18,
        WSAPlayerX64 = 19,
        WSAPlayerARM = 20
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        private static string _persistentDataPath;

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxEditor;

        public static bool isEditor
        {
            get
            {
                return platform == RuntimePlatform.LinuxEditor || platform == RuntimePlatform.WindowsEditor
                    || platform == RuntimePlatform.OSXEditor;
            }
        }

        /// <summary>Defaults to a folder under the system's temp folder, created on first use.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    _persistentDataPath = Path.Combine(Path.GetTempPath(), "QuarelioUnity", "persistent");
                }
                Directory.CreateDirectory(_persistentDataPath);
                return _persistentDataPath;
            }
            set { _persistentDataPath = value; }
        }

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>How many times Quit was asked (the stand-in does not end the process).</summary>
        public static int quitRequested { get; private set; }

        public static void Quit()
        {
            quitRequested++;
        }
    }
}
