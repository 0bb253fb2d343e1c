/*
 * Signs users in, refreshes tokens, reads the current profile and signs out against the auth
 * endpoints. It reports sign-in and sign-out to listeners through events. Sign-in and refresh post
 * without SetAuthorize. Their results become SignedInEventArgs and the event is raised only after
 * the response data has been unwrapped. Sign-out sends an authorized DELETE, checks the status,
 * then raises SignedOut with the given token. Public members are virtual, so subclasses can
 * replace them.
 */
using CyroRex.Portos.API.Core.DTOs;
using CyroRex.Portos.API.Core.Models;
using CyroRex.Portos.ApiClient.Models;
using CyroRex.Portos.Core.DTOs;

namespace CyroRex.Portos.ApiClient;

public class AuthApiClient
{
    private readonly IPortosApiClient api;

    // Events

    public virtual event Action<SignedInEventArgs> SignedIn;
    /// <summary>
    /// Handlers run synchronously inside SignOutAsync after the await, which uses
    /// ConfigureAwait(false) and so may continue on a thread-pool thread.
    /// </summary>
    public virtual event Action<SignedOutEventArgs> SignedOut;

    // Constructors

    internal AuthApiClient(IPortosApiClient api)
    {
        this.api = api ?? throw new ArgumentNullException(nameof(api));
    }

    // Methods

    public virtual async Task<AuthResultDto> SignInAsync(UserCredentials credentials, CancellationToken cancellationToken)
    {
        if (credentials is null)
            throw new ArgumentNullException(nameof(credentials));


        // Credentials are mapped to UserCredentialsDto first, and that DTO is what gets posted.
        var dto = UserCredentialsDto.Create(credentials);

        var authResult = await api
            .CreatePostRequest("api/v2/auth", dto)
            .SendAsync<AuthResultDto>(cancellationToken)
            .EnsureResponseDataAsync()
            .ConfigureAwait(false);

        // Reached only when EnsureResponseDataAsync did not throw, so a failed sign-in raises no
        // event.
        RaiseSignedIn(authResult);

        return authResult;
    }

    public virtual async Task<RefreshTokenResult> RefreshAsync(RefreshTokenRequest request, CancellationToken cancellationToken)
    {
        if (request is null)
            throw new ArgumentNullException(nameof(request));


        var result = await api
            .CreatePostRequest("api/auth/refresh", request)
            .SendAsync<RefreshTokenResult>(cancellationToken)
            .EnsureResponseDataAsync()
            .ConfigureAwait(false);

        // A refresh also raises SignedIn, so listeners handle new tokens the same way whether they
        // came from sign-in or refresh.
        RaiseSignedIn(result);

        return result;
    }

    public virtual Task<UserProfileContextDto> GetProfileAsync(CancellationToken cancellationToken)
    {
        return api
            .CreateGetRequest("api/v2/auth")
            .SetAuthorize(true)
            .SendAsync<UserProfileContextDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    public virtual async Task SignOutAsync(string accessToken, CancellationToken cancellationToken)
    {
        if (string.IsNullOrEmpty(accessToken))
            throw new ArgumentNullException(nameof(accessToken));

        // The untyped SendAsync reads no body; EnsureSuccessResponseAsync only checks that the
        // status is a success.
        await api
            .CreateDeleteRequest("api/v2/auth")
            .SetAuthorize(true)
            .SendAsync(cancellationToken)
            .EnsureSuccessResponseAsync()
            .ConfigureAwait(false);

        RaiseSignedOut(accessToken);
    }

    /// <summary>
    /// Both result types end up as SignedInEventArgs; an AuthResultDto is first mapped with
    /// AuthResult.Create.
    /// </summary>
    private void RaiseSignedIn(RefreshTokenResult refreshTokenResult)
    {
        var eventArgs = new SignedInEventArgs(refreshTokenResult);

        RaiseSignedIn(eventArgs);
    }

    private void RaiseSignedIn(AuthResultDto result)
    {
        var eventArgs = new SignedInEventArgs(AuthResult.Create(result));

        RaiseSignedIn(eventArgs);
    }

    private void RaiseSignedIn(SignedInEventArgs args)
    {
        // The null-conditional call skips raising when nothing is subscribed.
        this.SignedIn?.Invoke(args);
    }

    private void RaiseSignedOut(string accessToken)
    {
        var eventArgs = new SignedOutEventArgs(accessToken);

        this.SignedOut?.Invoke(eventArgs);
    }
}
