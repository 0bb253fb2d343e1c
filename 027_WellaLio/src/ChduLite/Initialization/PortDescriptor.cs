namespace ChduLite.Initialization;

internal sealed class PortDescriptor
{
}
