namespace WellaLio.Infrastructure.Storage.Data;

internal sealed class MemoryStorage
{
}
