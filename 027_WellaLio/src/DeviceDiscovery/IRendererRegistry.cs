namespace DeviceDiscovery;

internal interface IRendererRegistry
{
}
