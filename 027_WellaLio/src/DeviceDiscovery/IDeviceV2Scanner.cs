namespace DeviceDiscovery;

/// <summary>
/// Adds no members to the storage device provider it extends.
/// </summary>
internal interface IDeviceV2Scanner : WellaLio.IStorageDeviceProvider
{
}
