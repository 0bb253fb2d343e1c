namespace DeviceDiscovery;

internal abstract class StorageDirectory
{
}
