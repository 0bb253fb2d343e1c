namespace WellaLio;

internal sealed class QueueProcessorService
{
}
