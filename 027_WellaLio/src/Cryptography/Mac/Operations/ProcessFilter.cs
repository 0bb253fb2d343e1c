namespace Cryptography.Mac.Operations;

internal abstract class ProcessFilter
{
}
