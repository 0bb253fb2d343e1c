/*
 * Defines two failure reasons with explicit values: Timeout as 18 and Cancelled as 19.
 */
namespace Protocol
{
	internal enum FailureReason
	{
		Timeout = 18,
		Cancelled = 19,
	}
}
