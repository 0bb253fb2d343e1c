namespace Cryptography.Mac.Operations;

internal readonly struct QueueWorkerSession
{
}
