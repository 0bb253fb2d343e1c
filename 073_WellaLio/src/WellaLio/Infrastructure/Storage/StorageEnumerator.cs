namespace WellaLio.Infrastructure.Storage;

internal abstract class StorageEnumerator
{
}
