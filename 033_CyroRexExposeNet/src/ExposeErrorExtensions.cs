/*
 * Turns an ExposeError into a string by passing it to ExposeErrorHelper.
 */
namespace CyroRex.Expose.Net;

public static class ExposeErrorExtensions
{
	public static string ToEnumString(this ExposeError self)
	{
		return ExposeErrorHelper.ToString(self);
	}
}
