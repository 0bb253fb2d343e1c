namespace Protocol;

internal sealed class ProtocolLevel
{
}
