/*
 * Public facade for device identifiers that picks one platform implementation at construction and
 * forwards every property read to it.
 */
namespace Quarelio.Unity.DeviceInfo
{
    /// <summary>
    /// Device info service.    
    /// </summary>
    public sealed class DeviceInfoService : IDeviceInfo
    {
        private IDeviceInfo device;

        public DeviceInfoService()
        {
            // The platform is read once, here; any value other than Android or iOS gets the editor
            // implementation, and later setting changes do not affect this instance.
            if (QuarelioApplication.Setting.Platform == EPlatform.Android)
                device = new DeviceInfoAndroid();
            else if (QuarelioApplication.Setting.Platform == EPlatform.iOS)
                device = new DeviceInfoIOS();
            else
                device = new DeviceInfoEditor();
        }

        #region IDeviceInfo
        public string AddressMac
        {
            get { return device.AddressMac; }
        }

        public string DeviceName
        {
            get { return device.DeviceName; }
        }

        public string ImeiNumber
        {
            get { return device.ImeiNumber; }
        }
        #endregion
    }
}
