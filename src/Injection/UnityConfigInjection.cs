/*
 * Supplies Unity-side config values. CachePath reads persistentDataPath on first use and caches
 * it, retrying and logging an error on each read while the path is empty. The verbose flag mirrors
 * AppSetting.
 */
using Quarelio.Unity.Core;
using Quarelio.Common.Injection;

namespace Quarelio.Unity.Injection
{
    public class UnityConfigInjection : IQuarelioConfigInjection
    {
        public string CachePath
        {
            get
            {
                if(string.IsNullOrEmpty(_cachePath))
                {
                    _cachePath = UnityEngine.Application.persistentDataPath;
                    if (string.IsNullOrEmpty(_cachePath))
                        Core.Log.Error("Disk Full");
                }   
                return _cachePath;
            }
        }

        public bool EnableVerboseLog => AppSetting.EnableVerboseLog;

        private string _cachePath = string.Empty;
    }
}
