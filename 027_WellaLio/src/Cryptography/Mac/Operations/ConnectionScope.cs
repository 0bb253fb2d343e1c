namespace Cryptography.Mac.Operations;

internal sealed class ConnectionScope
{
}
