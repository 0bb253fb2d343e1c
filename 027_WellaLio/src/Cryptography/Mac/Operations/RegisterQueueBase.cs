namespace Cryptography.Mac.Operations;

internal abstract class RegisterQueueBase
{
}
