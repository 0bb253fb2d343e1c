/*
 * Keeps the current access and refresh token pair for a PortosClient and uses it to stamp outgoing
 * requests and to recover from expired tokens. The constructor subscribes to the client's sign-in
 * and sign-out events, which set and clear Tokens, and registers OnResponse as a response
 * interceptor. Authenticate writes the access token into the X-Access-Token header and throws
 * until a sign-in has stored tokens. When a response is 401 with a Token-Expired header of exactly
 * "true", OnResponse refreshes the pair, replaces Tokens and resends the original request,
 * returning that response as handled.
 */
using System.Linq;
using CyroRex.Portos.ApiClient.Models;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.API.Core.Models;

namespace CyroRex.Portos.ApiClient.Authentication.Providers
{
	internal class DefaultAuthenticationProvider : IAuthenticationProvider
	{
		public const string  XAccessTokenKeyName = "X-Access-Token";
		private readonly PortosClient client;

		/// <summary>
		/// Methods copy this into a local before use, so each works with one consistent pair even
		/// if the property is reassigned meanwhile.
		/// </summary>
		internal AuthTokens Tokens { get; set; }

		public DefaultAuthenticationProvider(PortosClient client)
		{
			this.client = client ?? throw new System.ArgumentNullException(nameof(client));
			client.Auth.SignedIn += ApiClient_OnLogin;
			client.Auth.SignedOut += ApiClient_OnLogout;
			client.Api.ResponseInterceptors.Add(OnResponse);
		}

		internal async Task<ResponseInterceptorHandleResult> OnResponse(ResponseInterceptorContext context, CancellationToken cancellationToken)
		{
			if (context == null)
				throw new System.ArgumentNullException(nameof(context));

			var authTokens      = Tokens;
			HttpResponseMessage httpResponseMessage = context.Response?.ResponseMessage;
			

			// All four checks must pass: a 401 with no Token-Expired header, a header of "false",
			// or any response while no tokens are stored is passed back unhandled.
			if (httpResponseMessage != null
			    && authTokens != null
			    && httpResponseMessage.StatusCode == HttpStatusCode.Unauthorized
			    && TryGetTokenExpiredHeaderValue(httpResponseMessage.Headers, out var isTokenExpired) && isTokenExpired
			    )
			{
				var request = new RefreshTokenRequest()
				{
					TokenId      = authTokens.AccessToken,
					RefreshToken = authTokens.RefreshToken
				};

				return ResponseInterceptorHandleResult.Handled(await RefreshTokenAndRetryRequest(request, context.Request, cancellationToken).ConfigureAwait(false));
			}
			else
			{
				return context.CreateUnhandledResult();
			}
			
		}

		private static bool TryGetTokenExpiredHeaderValue(HttpResponseHeaders headers, out bool isTokenExpired)
		{
			var hasTokenExpiredHeader = headers.TryGetValues("Token-Expired", out var headerValues);
			// Only one header value equal to "true" counts, compared case-sensitively, so "True"
			// or two values give false; the return value reports only that the header is present.
			isTokenExpired = hasTokenExpiredHeader && headerValues != null && headerValues.Count() == 1 && headerValues.First() == "true";

			return hasTokenExpiredHeader;
		}

		private async Task<Response> RefreshTokenAndRetryRequest(RefreshTokenRequest refreshTokenRequest, Request originalRequest, CancellationToken cancellationToken)
		{
			var refreshTokenResult = await client.Auth.RefreshAsync(refreshTokenRequest, cancellationToken).ConfigureAwait(false);
			// Tokens is replaced before the resend, so any later Authenticate call, including one
			// for the retry, writes the new access token.
			Tokens = new AuthTokens(refreshTokenResult);

			return await this.client.Api.SendAsync(originalRequest, cancellationToken).ConfigureAwait(false);
		}

		public void Authenticate(HttpRequestMessage request)
		{
			var authTokens = Tokens;

			if (authTokens == null)
				throw new System.InvalidOperationException("User is not autenticated.");

			// Removing first keeps a retried or reused request message at a single token value
			// instead of two.
			request.Headers.Remove(XAccessTokenKeyName);
			request.Headers.Add(XAccessTokenKeyName, authTokens.AccessToken);
		}

		private void ApiClient_OnLogin(SignedInEventArgs args)
		{
			Tokens = new AuthTokens(args.TokenId, args.RefreshToken);
		}

		private void ApiClient_OnLogout(SignedOutEventArgs args)
		{
			// Only the pair whose access token is being signed out is cleared; a sign-out for
			// another token leaves the current pair in place.
			if (Tokens?.AccessToken == args.TokenId)
				Tokens = null;
		}

		/// <summary>
		/// Immutable token pair; the result-based constructors reject null, while the string
		/// constructor accepts any values, null included.
		/// </summary>
		internal sealed class AuthTokens
		{
			public AuthTokens(AuthResult authResult)
			{
				if (authResult == null)
					throw new System.ArgumentNullException(nameof(authResult));

				this.AccessToken  = authResult.TokenId;
				this.RefreshToken = authResult.RefreshToken;
			}

			public AuthTokens(RefreshTokenResult result)
			{
				if (result == null)
					throw new System.ArgumentNullException(nameof(result));

				this.AccessToken  = result.TokenId;
				this.RefreshToken = result.RefreshToken;
			}

			public AuthTokens(string tokenId, string refreshToken)
			{
				this.AccessToken  = tokenId;
				this.RefreshToken = refreshToken;
			}

			public string AccessToken  { get; }
			public string RefreshToken { get; }
		}
	}
}
