namespace Protocol;

internal sealed class ProtocolOperation
{
}
