namespace DeviceDiscovery;

internal interface INonDeliveryNotifier
{
}
