/*
 * Holds one shared internal constant: a 2000 millisecond minimum request timeout.
 */
namespace WellaLio.Application
{
    internal static class Constants
    {
        internal const int GarleLiaMinRequestTimeoutMilliseconds = 2000;
    }
}
