using CyroRex.Portos.API.Core.Models;
using CyroRex.Portos.ApiClient;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Portos.POS.Modules.Api.Configuration;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications;
using Microsoft.Extensions.Logging;

namespace CyroRex.Portos.POS.Modules.Api.Services.Authentication;

/// <summary>
/// Signs the cash register's user in and out against the Portos API, keeping the signed-in user and
/// the resource notifications in step with it.
/// </summary>
internal sealed class AuthManager : IAuthManager
{
	private const string AuthenticationType = "Portos";

	private readonly PortosClient client;
	private readonly IReadOnlyAppSettings appSettings;
	private readonly IResourceNotificationSubscriber notificationSubscriber;
	private readonly ILogger logger;
	/// <summary>
	/// Private, so handlers attach only through GetUserChangedToken.
	/// </summary>
	private event Action<IPortosPrincipal?>? UserChanged;
	/// <summary>
	/// Starts anonymous; sign-out resets it to anonymous rather than null.
	/// </summary>
	private IPortosPrincipal user = PortosPrincipal.CreateAnonymous();
	private string? accessToken;

	public AuthManager(PortosClient client, IReadOnlyAppSettings appSettings, IResourceNotificationSubscriber notificationSubscriber, ILoggerFactory loggerFactory)
	{
		this.client = client ?? throw new ArgumentNullException(nameof(client));
		this.appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
		this.notificationSubscriber = notificationSubscriber ?? throw new ArgumentNullException(nameof(notificationSubscriber));
		logger = loggerFactory.CreateLogger<AuthManager>();

		// Signing in and refreshing the tokens both raise SignedIn with the current access token.
		client.Auth.SignedIn += e => accessToken = e.TokenId;
		// Cleared on sign-out, so a later SignOutAsync skips the server call.
		client.Auth.SignedOut += e => accessToken = null;
	}

	public IPortosPrincipal User => user;

	public IDisposable GetUserChangedToken(Action<IPortosPrincipal?> userChangeHandler)
	{
		if (userChangeHandler is null)
		{
			throw new ArgumentNullException(nameof(userChangeHandler));
		}

		UserChanged += userChangeHandler;
		// Disposing the token removes one subscription of this handler.
		return new UserChangedToken(() => UserChanged -= userChangeHandler);
	}

	public async Task<IPortosPrincipal?> SignInAsync(AuthCredentials credentials, CancellationToken cancellationToken)
	{
		if (credentials is null)
		{
			throw new ArgumentNullException(nameof(credentials));
		}

		// These credentials are disposed when the method returns; the password goes in as a copy,
		// not the caller's instance.
		using var userCredentials = new UserCredentials
		{
			UserName = credentials.UserName,
			Password = credentials.Password?.Copy(),
			DeviceName = appSettings.GetModuleSettings().DeviceName,
		};

		// A failed sign-in throws here, before the user changes.
		var authResult = await client.Auth.SignInAsync(userCredentials, cancellationToken).ConfigureAwait(false);
		var principal = new PortosPrincipal(PortosIdentity.Create(authResult.User.ToModel(), AuthenticationType));
		// The user changes before subscribing, so handlers see the new user even when the
		// subscription fails.
		SetUser(principal);

		try
		{
			await notificationSubscriber.SubscribeAsync(cancellationToken).ConfigureAwait(false);
		}
		catch (Exception ex)
		{
			// The connection indicator shows the notifications' state; signing in still succeeds.
			logger.LogError(ex, "Subscribing to the server's notifications failed.");
		}

		return principal;
	}

	public async Task SignOutAsync(CancellationToken cancellationToken)
	{
		try
		{
			// An unsubscribe failure is logged and the sign-out continues.
			await notificationSubscriber.UnsubscribeAsync(cancellationToken).ConfigureAwait(false);
		}
		catch (Exception ex)
		{
			logger.LogError(ex, "Unsubscribing from the server's notifications failed.");
		}

		// Copied to a local because the client's SignedOut handler can clear the field.
		var currentAccessToken = accessToken;
		if (!string.IsNullOrEmpty(currentAccessToken))
		{
			// If the server call throws, the local user stays signed in.
			await client.Auth.SignOutAsync(currentAccessToken, cancellationToken).ConfigureAwait(false);
		}

		// Also reached without an access token, so the local user resets without a server call.
		SetUser(PortosPrincipal.CreateAnonymous());
	}

	private void SetUser(IPortosPrincipal principal)
	{
		user = principal;
		UserChanged?.Invoke(principal);
	}

	private sealed class UserChangedToken : IDisposable
	{
		private Action? unsubscribe;

		public UserChangedToken(Action unsubscribe)
		{
			this.unsubscribe = unsubscribe;
		}

		public void Dispose()
		{
			// Exchange lets only the first Dispose unsubscribe, even when threads race.
			Interlocked.Exchange(ref unsubscribe, null)?.Invoke();
		}
	}
}
