namespace DeviceDiscovery;

internal sealed class BankTransaction
{
}
