/*
 * Authentication exception subtype that adds no members and passes message and inner exception
 * through.
 */
namespace CyroRex.Expose.Net.Exceptions;

public class UnauthorizedException : AuthenticationException
{
    public UnauthorizedException() { }
    public UnauthorizedException(string message) : base(message) { }
    public UnauthorizedException(string message, Exception innerException) : base(message, innerException) { }
}
