/*
 * Supplies device identifiers outside Android and iOS, built from the host's network interfaces
 * and Unity's SystemInfo, with the IMEI synthesized from the device name.
 */
using System.Net.NetworkInformation;
using UnityEngine;

namespace Quarelio.Unity.DeviceInfo
{
    internal sealed class DeviceInfoEditor : IDeviceInfo
    {        
        public string AddressMac
        {
            get
            {
                NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                string macAddress = string.Empty;
                foreach (var networkInterface in networkInterfaces)
                {
                    // Keeps the first interface whose address text is non-empty; later interfaces
                    // are still visited but ignored, and with no usable interface the result stays
                    // empty.
                    if (macAddress == string.Empty)
                    {
                        macAddress = networkInterface.GetPhysicalAddress().ToString();
                    }
                }
                return macAddress;
            }
        }

        public string DeviceName
        {
            get
            {
                return SystemInfo.deviceName;
            }
        }

        public string ImeiNumber
        {
            get
            {
                // For a machine named "DevBox" this yields "Editor_DevBox_ImeiNumber".
                return string.Format("Editor_{0}_ImeiNumber", DeviceName);
            }
        }        
    }
}
