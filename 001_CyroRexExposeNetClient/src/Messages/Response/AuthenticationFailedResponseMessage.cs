/*
 * Represents the server's authentication-failure response. Checking it for success always throws,
 * with a message taken from the server or derived from the failure reason.
 */
using CyroRex.Expose.Net.Client.Exceptions;
using CyroRex.Expose.Net.Client.Resources.Commands.Share;

namespace CyroRex.Expose.Net.Client.Messages.Response;

public sealed class AuthenticationFailedResponseMessage : ResponseMessage<AuthenticationFailedError>
{
    public AuthenticationFailedResponseMessage()
        : base("authenticationFailed")
    { }

    /// <summary>
    /// Always throws, passing Data.Reason along with the chosen message.
    /// </summary>
    internal override void EnsureSuccess()
    {
        throw new AuthenticationFailedException(GetDefaultMessage(Data.Message, Data.Reason), Data.Reason);
    }

    /// <summary>
    /// The server's message wins when present. Otherwise known reasons map to ShareCommand resource
    /// texts, and any other reason gives a generic line. Example: Message null and Reason
    /// InvalidAuthToken yield the InvalidAuthToken resource text, and both null yield
    /// "Authentication failed."
    /// </summary>
    private static string GetDefaultMessage(string? message, AuthenticationFailureReason? reason)
        => message
        ?? reason switch
        {
            AuthenticationFailureReason.MaxConnectionCount => ShareCommand.AuthenticationFailureReason_MaxConnectionCount,
            AuthenticationFailureReason.InvalidAuthToken => ShareCommand.AuthenticationFailureReason_InvalidAuthToken,
            AuthenticationFailureReason.CustomDomainUnauthorized => ShareCommand.AuthenticationFailureReason_CustomDomainUnauthorized,
            AuthenticationFailureReason.CustomSubdomainUnauthorized => ShareCommand.AuthenticationFailureReason_CustomSubdomainUnauthorized,
            AuthenticationFailureReason.TcpPortSharingDisabled => ShareCommand.AuthenticationFailureReason_TcpPortSharingDisabled,
            AuthenticationFailureReason.TcpPortSharingUnauthorized => ShareCommand.AuthenticationFailureReason_TcpPortSharingUnauthorized,
            _ => reason is not null ? $"Authentication failed: {reason}" : "Authentication failed.",
        };
}
