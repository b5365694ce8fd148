/*
 * Supplies iOS identifiers: only the device name comes from Unity's SystemInfo, while MAC address
 * and IMEI are always empty strings.
 */
using UnityEngine;

namespace Quarelio.Unity.DeviceInfo
{
    internal sealed class DeviceInfoIOS : IDeviceInfo
    {
        public string AddressMac { get { return string.Empty; } }

        public string DeviceName { get { return SystemInfo.deviceName; } }

        public string ImeiNumber { get { return string.Empty; } }
    }
}
