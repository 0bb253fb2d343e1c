/*
 * Authentication exception subtype that adds no members and passes message and inner exception
 * through.
 */
namespace CyroRex.Expose.Net.Exceptions;

public class UnauthenticatedException : AuthenticationException
{
    public UnauthenticatedException() { }
    public UnauthenticatedException(string message) : base(message) { }
    public UnauthenticatedException(string message, Exception innerException) : base(message, innerException) { }
}
