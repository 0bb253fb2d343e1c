namespace DeviceDiscovery;

internal interface ITransactionHandler
{
}
