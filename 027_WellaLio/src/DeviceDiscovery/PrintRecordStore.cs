namespace DeviceDiscovery;

internal sealed class PrintRecordStore
{
}
