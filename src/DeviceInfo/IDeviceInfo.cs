/*
 * Read-only device identifiers: IMEI number, MAC address and device name.
 */
namespace Quarelio.Unity.DeviceInfo
{
  public interface IDeviceInfo
  {
    string ImeiNumber { get; }
    string AddressMac { get; }
    string DeviceName { get; }
  }
}
