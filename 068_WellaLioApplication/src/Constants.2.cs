/*
 * Holds one internal constant of 2,000 milliseconds, used as a request timeout minimum.
 */
namespace WellaLio.Application
{
	internal static class Constants
	{
		internal const int GarleLiaMinRequestTimeoutMilliseconds = 2_000;
	}
}
