/*
 * Defines two response codes with explicit values: Accepted as 49 and Rejected as 50.
 */
namespace Protocol
{
	internal enum ResponseCode
	{
		Accepted = 49,
		Rejected = 50,
	}
}
