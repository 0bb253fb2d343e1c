namespace DeviceDiscovery;

internal interface ILocker
{
}
