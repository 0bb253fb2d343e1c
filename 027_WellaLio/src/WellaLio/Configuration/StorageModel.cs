/*
 * Storage device models; ChduSk is StorageConfiguration's default.
 */
namespace WellaLio.Configuration
{
    public enum StorageModel
    {
        ChduSk, ChduLite
    }
}
