/*
 * Authentication error that signals an expired authentication and adds nothing beyond the standard
 * constructors, each of which forwards to its base.
 */
using System.Runtime.Serialization;

namespace CyroRex.Expose.Net.Client.Exceptions;

[Serializable]
public class AuthenticationExpiredException : AuthenticationException
{
    public AuthenticationExpiredException()
    {
    }

    public AuthenticationExpiredException(string message)
        : base(message)
    {
    }

    public AuthenticationExpiredException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    /// <summary>
    /// Serialization constructor that rebuilds the exception from SerializationInfo.
    /// </summary>
    protected AuthenticationExpiredException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
