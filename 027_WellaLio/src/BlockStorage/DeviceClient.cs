namespace BlockStorage;

internal sealed class DeviceClient
{
}
