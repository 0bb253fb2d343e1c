/*
 * Exception type for authentication failures, derived from ResponseException, with no status code
 * of its own.
 */
namespace CyroRex.Expose.Net.Exceptions;

public class AuthenticationException : ResponseException
{
    public AuthenticationException() { }
    public AuthenticationException(string message) : base(message) { }
    public AuthenticationException(string message, Exception innerException) : base(message, innerException) { }
}
