/*
 * Supplies device identifiers on Android by calling getter methods on a Java object through the
 * inherited Call<T> helper; every property read crosses into Java again, and nothing is cached.
 */
using Quarelio.Unity.Native;

namespace Quarelio.Unity.DeviceInfo
{
    internal sealed class DeviceInfoAndroid : AbstractAndroidAPI, IDeviceInfo
    {
        /// <summary>
        /// Names the Java class whose static getInstance receives the current activity; every Call
        /// made by this class goes through an instance obtained from it.
        /// </summary>
        protected override string ClassAndroidAPI
        {
            get
            {
                return "sample.packageName.className";        // Your AndroidStudio BuildSetting PackageName + The Class Name Of .java
            }
        }

        public string AddressMac
        {
            get 
            {
                return Call<string>("getAddressMac");                
            }
        }

        public string ImeiNumber
        {
            get 
            {
                return Call<string>("getImeiNumber");
            }
        }

        public string DeviceName
        {
            get
            {                
                return Call<string>("getPhoneName");
            }
        }
    }
}
