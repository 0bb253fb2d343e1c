namespace DeviceDiscovery;

internal interface IPrinterIdResolver
{
}
