/*
 * Hooks around a share command: one may replace the URL before a client is created, one observes
 * client state changes, and one may handle an authentication error.
 */
namespace CyroRex.Expose.Net.Client.Commands.Share;

public interface IShareCommandInterceptor
{
    Task<InvalidatableValue<Uri>> ClientCreatingAsync(Uri url, ClientCreatingInterceptorContext context, CancellationToken cancellationToken = default);

    void ClientStateChanged(ClientStateChangedInterceptorContext context);

    Task<HandleErrorResult> OnAuthenticationErrorAsync(Exception exception, AuthenticationErrorInterceptorContext context, CancellationToken cancellationToken = default);
}
