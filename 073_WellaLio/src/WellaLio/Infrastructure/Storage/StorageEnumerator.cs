namespace WellaLio.Infrastructure.Storage;

public abstract class StorageEnumerator
{
}
