namespace Cryptography.Mac.Operations;

internal sealed class PriorityEvaluator<T>
{
}
