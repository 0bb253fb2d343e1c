namespace CollectionExtensions;

internal sealed class DeviceSelector
{
}
