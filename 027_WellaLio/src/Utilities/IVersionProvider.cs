/*
 * Declares a single synchronous method that returns the version as a string.
 */
#nullable enable
namespace Utilities
{
	internal interface IVersionProvider
	{
		string GetVersion();
	}
}
