namespace ChduLite.Initialization;

internal readonly struct HeaderBytes
{
}
