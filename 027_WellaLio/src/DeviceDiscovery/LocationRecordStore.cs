namespace DeviceDiscovery;

internal sealed class LocationRecordStore
{
}
