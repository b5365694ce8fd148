// Stand-in for Unity's UnityEngine.iOS.Device: no iOS file system here; SetNoBackupFlag records the path in Device.NoBackupPaths.
using System.Collections.Generic;

namespace UnityEngine.iOS
{
    public static class Device
    {
        /// <summary>Stand-in record: every path given to SetNoBackupFlag, in order (filled from any thread).</summary>
        public static readonly List<string> NoBackupPaths = new List<string>();

        public static void SetNoBackupFlag(string path)
        {
            lock (NoBackupPaths)
                NoBackupPaths.Add(path);
        }
    }
}
