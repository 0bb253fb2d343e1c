namespace DeviceDiscovery;

internal interface ISessionCache
{
}
