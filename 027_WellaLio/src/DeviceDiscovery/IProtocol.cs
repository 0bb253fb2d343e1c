namespace DeviceDiscovery;

internal interface IProtocol
{
}
