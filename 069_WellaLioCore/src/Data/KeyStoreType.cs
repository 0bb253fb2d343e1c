/*
 * Key store formats; PKCS12 is the single declared value.
 */
namespace WellaLio.Core.Data
{
    public enum KeyStoreType
    {
        PKCS12 = 0
    }
}
