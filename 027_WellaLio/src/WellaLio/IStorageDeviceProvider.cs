using System.Collections.Generic;
using App.Device;
using VatRates;

namespace WellaLio;

/// <summary>
/// Lists the storage devices one kind of connection offers; the registry tells which devices are known.
/// </summary>
internal interface IStorageDeviceProvider
{
    IEnumerable<DeviceInfo> GetDevices(StorageRegistry filter);
}
