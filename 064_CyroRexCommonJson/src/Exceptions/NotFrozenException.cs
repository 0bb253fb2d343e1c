/*
 * Exception with only a parameterless constructor, so it carries the default message.
 */
namespace CyroRex.Common.Json.Exceptions;

[PublicAPI]
public class NotFrozenException : Exception
{
	public NotFrozenException()
	{ }
}
