namespace DeviceDiscovery;

internal interface ICashPaymentProvider
{
}
