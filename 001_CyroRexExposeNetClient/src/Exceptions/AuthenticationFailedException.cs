/*
 * Authentication error that can carry an optional failure reason next to its message and inner
 * exception.
 */
namespace CyroRex.Expose.Net.Client.Exceptions;

public class AuthenticationFailedException : AuthenticationException
{
    /// <summary>
    /// Chains to the reason overload, so the message becomes "Authentication failed" and Reason
    /// stays null.
    /// </summary>
    public AuthenticationFailedException()
        : this((AuthenticationFailureReason?)null)
    {
    }

    public AuthenticationFailedException(AuthenticationFailureReason? reason)
        : this("Authentication failed", reason)
    {
    }

    /// <summary>
    /// This overload and the message-plus-inner-exception overload skip the reason setter, leaving
    /// Reason null.
    /// </summary>
    public AuthenticationFailedException(string message)
        : base(message)
    {
    }

    public AuthenticationFailedException(string message, AuthenticationFailureReason? reason)
        : this(message, reason, null)
    {
    }

    public AuthenticationFailedException(string message, Exception? innerException)
        : base(message, innerException)
    {
    }

    public AuthenticationFailedException(string message, AuthenticationFailureReason? reason, Exception? innerException)
        : base(message, innerException)
    {
        Reason = reason;
    }

    public AuthenticationFailureReason? Reason { get; }
}
