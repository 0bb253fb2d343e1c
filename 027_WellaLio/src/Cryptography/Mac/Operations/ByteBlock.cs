namespace Cryptography.Mac.Operations;

internal sealed class ByteBlock
{
}
