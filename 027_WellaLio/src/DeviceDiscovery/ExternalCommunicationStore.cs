namespace DeviceDiscovery;

internal sealed class ExternalCommunicationStore
{
}
