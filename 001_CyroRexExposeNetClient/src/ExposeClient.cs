using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Immutable;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using CommunityToolkit.Diagnostics;
using CyroRex.Expose.Net.Client.Exceptions;
using static System.Net.WebUtility;
using Microsoft.AspNetCore.Http.Extensions;
using System.Globalization;

namespace CyroRex.Expose.Net.Client
{
    /// <summary>
    /// The Expose HTTP API client.
    /// </summary>
    public sealed class ExposeClient : IDisposable
    {
        /// <summary>
        /// Held for the client's lifetime so the options change callback can be detached in
        /// Dispose.
        /// </summary>
        private readonly IDisposable _optionsChangedSubscription;

        /// <summary>
        /// Not readonly because option changes dispose this instance and put a freshly built client
        /// in its place.
        /// </summary>
        private HttpClient _client;
        private bool _disposed;

        /// <summary>
        /// Initializes a new <see cref="ExposeClient"/> based on the specified options.
        /// </summary>
        /// <param name="options">The client options to use.</param>
        public ExposeClient(ExposeClientOptions options)
            : this(new DefaultOptionsMonitor<ExposeClientOptions>(options))
        {
        }

        /// <summary>
        /// Initializes a new <see cref="ExposeClient"/> based on the current provided options instance.
        /// For updating authentication token the options will be reloaded when the current value changes.
        /// </summary>
        /// <param name="options">The client options monitor singleton to use.</param>
        public ExposeClient(IOptionsMonitor<ExposeClientOptions> options)
        {
            Guard.IsNotNull(options);
            // The value is read once so the first client and the initial options callback see the
            // same snapshot.
            var initialOptions = options.CurrentValue;

            _client = CreateHttpClient(initialOptions);

            // configure the client when options change during runtime
            _optionsChangedSubscription = options.OnChange(opts => OnOptionsChanged(opts, recreateClient: true));
            // The first client is already built from these options, so this call must not recreate
            // it.
            OnOptionsChanged(initialOptions, recreateClient: false);
        }

        /// <summary>
        /// Builds a client whose handler is owned and disposed with it, so disposing the client
        /// also frees the proxy handler.
        /// </summary>
        private static HttpClient CreateHttpClient(ExposeClientOptions options)
        {
            var proxy = options.Proxy;
            var handler = new HttpClientHandler
            {
                Proxy = proxy
            };

            var client = new HttpClient(handler, disposeHandler: true)
            {
                BaseAddress = options.Url,
            };

            // Without credentials no Authorization header is set and requests go out
            // unauthenticated.
            var credentials = options.Credentials;

            if (credentials != null)
            {
                client.DefaultRequestHeaders.Authorization = new BasicAuthenticationHeaderValue(credentials);
            }

            return client;
        }

        /// <summary>
        /// The URL of the Expose Server.
        /// </summary>
        public Uri Url => _client.BaseAddress;

        /// <summary>
        /// Returns paginated list of users.
        /// </summary>
        public async Task<ListUsersResult> ListUsersAsync(ListRequest? request = default, CancellationToken cancellationToken = default)
        {
            var endpoint = "/api/users";
            // Stays empty when no request is given, so the endpoint is sent with no query at all.
            var queryString = string.Empty;

            if (request is not null)
            {
                var queryBuilder = new QueryBuilder();

                // Empty and null searches are both left out rather than sent as an empty
                // parameter.
                if (!string.IsNullOrEmpty(request.Search))
                {
                    queryBuilder.Add("search", request.Search);
                }

                if (request.PerPage.HasValue)
                {
                    // Invariant culture keeps the digits free of locale grouping, so 1000 goes out
                    // as "1000".
                    queryBuilder.Add("perPage", request.PerPage.Value.ToString(CultureInfo.InvariantCulture));
                }

                if (request.Page.HasValue)
                {
                    queryBuilder.Add("page", request.Page.Value.ToString(CultureInfo.InvariantCulture));
                }

                // QueryBuilder output carries its own leading "?", for example "?search=a&page=2",
                // and is empty when nothing was added.
                queryString = queryBuilder.ToString();
            }

            var requestMessage = new HttpRequestMessage(HttpMethod.Get, endpoint + queryString);
            var responseMessage = await SendAsync(requestMessage, cancellationToken).ConfigureAwait(false);
            _ = responseMessage.EnsureSuccessStatusCode();

            return await GetResultAsync<ListUsersResult>(responseMessage, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets a user by its unique numerical identifier.
        /// </summary>
        /// <returns>A result info about the user including its auth token.</returns>
        /// <exception cref="UserNotFoundException">The user is not found.</exception>
        /// <exception cref="ExposeClientException">An error occurred while communicating with Expose Server.</exception>
        public async Task<GetUserResult> GetUserByIdAsync(long id, CancellationToken cancellationToken = default)
        {
            var identifier = new UserIdOrAuthToken(id);

            return await FindUserByIdOrAuthTokenAsync(identifier, cancellationToken).ConfigureAwait(false)
                ?? throw new UserNotFoundException(identifier);
        }

        /// <summary>
        /// Gets a user by its unique string token identifier.
        /// </summary>
        /// <returns>A result info about the user including its auth token.</returns>
        /// <exception cref="UserNotFoundException">The user is not found.</exception>
        /// <exception cref="ExposeClientException">An error occurred while communicating with Expose Server.</exception>
        public async Task<GetUserResult> GetUserByAuthTokenAsync(string authToken, CancellationToken cancellationToken = default)
        {
            var identifier = new UserIdOrAuthToken(authToken);

            return await FindUserByIdOrAuthTokenAsync(identifier, cancellationToken).ConfigureAwait(false)
                ?? throw new UserNotFoundException(identifier);
        }

        /// <summary>
        /// Finds a user by its unique numerical identifier.
        /// </summary>
        /// <returns>A result info about the user including its auth token, if found; otherwise <see langword="null"/>.</returns>
        /// <exception cref="ExposeClientException">An error occurred while communicating with Expose Server.</exception>
        public Task<GetUserResult?> FindUserByIdAsync(long id, CancellationToken cancellationToken = default)
        {
            return FindUserByIdOrAuthTokenAsync(new UserIdOrAuthToken(id), cancellationToken);
        }

        /// <summary>
        /// Finds a user by its unique string token identifier.
        /// </summary>
        /// <returns>A result info about the user including its auth token, if found; otherwise <see langword="null"/>.</returns>
        /// <exception cref="ExposeClientException">An error occurred while communicating with Expose Server.</exception>
        public Task<GetUserResult?> FindUserByAuthTokenAsync(string authToken, CancellationToken cancellationToken = default)
        {
            return FindUserByIdOrAuthTokenAsync(new UserIdOrAuthToken(authToken), cancellationToken);
        }

        /// <summary>
        /// Finds a user by its unique identifier which can be either total 64-bit numerical ID or string auth token.
        /// </summary>
        /// <returns>A result info about the user including its auth token, if found; otherwise <see langword="null"/>.</returns>
        /// <exception cref="ExposeClientException">An error occurred while communicating with Expose Server.</exception>
        public async Task<GetUserResult?> FindUserByIdOrAuthTokenAsync(UserIdOrAuthToken userIdOrAuthToken, CancellationToken cancellationToken = default)
        {
            Guard.IsNotNull(userIdOrAuthToken);
            // The identifier is URL-encoded because an auth token may hold characters that are not
            // valid in a path segment.
            var endpoint = "/api/users/" + HttpUtility.UrlEncode(userIdOrAuthToken.ToString());

            var requestMessage = new HttpRequestMessage(HttpMethod.Get, endpoint);
            var responseMessage = await SendAsync(requestMessage, cancellationToken).ConfigureAwait(false);

            // A 404 means "no such user" and becomes null; every other failure status still throws
            // below.
            if (responseMessage.StatusCode == HttpStatusCode.NotFound)
            {
                return default;
            }

            // Throws HttpRequestException, which is not wrapped in ExposeClientException.
            _ = responseMessage.EnsureSuccessStatusCode();
            return await GetResultAsync<GetUserResult>(responseMessage, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Saves a user and optionally its current subscriptions.
        /// </summary>
        /// <returns>A result info about the user including its auth token.</returns>
        /// <exception cref="ExposeClientException">An error occurred while communicating with Expose Server.</exception>
        public async Task<CreateUserResult> SaveUserAsync(SaveUser user, CancellationToken cancellationToken = default)
        {
            Guard.IsNotNull(user);

            var requestMessage = new HttpRequestMessage(HttpMethod.Post, "/api/users")
            {
                Content = CreateJsonHttpContent(user),
            };

            var responseMessage = await SendAsync(requestMessage, cancellationToken).ConfigureAwait(false);
            _ = responseMessage.EnsureSuccessStatusCode();

            return await GetResultAsync<CreateUserResult>(responseMessage, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Deletes a user and any related information.
        /// </summary>
        /// <returns>A result depicting whether the user was found or not.</returns>
        public async Task<DeleteResult> DeleteUserAsync(long id, CancellationToken cancellationToken = default)
        {
            // The numeric id goes into the path unencoded because a long's digits need no
            // escaping.
            var requestMessage = new HttpRequestMessage(HttpMethod.Delete, $"/api/users/{id}");
            var responseMessage = await SendAsync(requestMessage, cancellationToken).ConfigureAwait(false);
            _ = responseMessage.EnsureSuccessStatusCode();

            return await GetResultAsync<DeleteResult>(responseMessage, cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Repeated calls are no-ops, so the subscription and client are disposed at most once.
            if (_disposed)
            {
                return;
            }

            // The subscription goes first so a late options change cannot build a new client after
            // this one is disposed.
            _optionsChangedSubscription.Dispose();
            _client.Dispose();
            _disposed = true;
        }

        private async Task<HttpResponseMessage> SendAsync(HttpRequestMessage requestMessage, CancellationToken cancellationToken)
        {
            try
            {
                return await _client.SendAsync(requestMessage, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Any send failure, cancellation included, is rethrown as ExposeClientException
                // carrying the server address.
                throw new ExposeClientException(_client.BaseAddress, "Failed to send request.", ex);
            }
        }

        /// <summary>
        /// Rebuilding the client is the only way to apply a new base address, proxy or credentials.
        /// </summary>
        private void OnOptionsChanged(ExposeClientOptions options, bool recreateClient)
        {
            if (recreateClient)
            {
                // The old client is disposed before the swap, so a request still in flight on it
                // may fail.
                _client.Dispose();
                _client = CreateHttpClient(options);
            }
        }

        private static HttpContent CreateJsonHttpContent(object o)
        {
            return new StringContent(JsonConvert.SerializeObject(o), System.Text.Encoding.UTF8, "application/json");
        }

        private async Task<string> GetContentAsync(HttpResponseMessage responseMessage, CancellationToken cancellationToken = default)
        {
            return await responseMessage.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
        }

        private async Task<T> GetResultAsync<T>(HttpResponseMessage responseMessage, CancellationToken cancellationToken = default)
        {
            var json = await GetContentAsync(responseMessage, cancellationToken).ConfigureAwait(false);
            return GetNotNullResult<T>(json);
        }

        internal static T GetNotNullResult<T>(string json)
        {
            // A body of "null" deserializes to null, which is turned into an exception below so
            // callers never get a null result.
            var result = JsonConvert.DeserializeObject<T>(json); // NOTE: deserializes to null when input is "null" literal

            return result is not null
                ? result
                : throw new ArgumentException("Input produced null response.", nameof(json));
        }
    }
}
