/*
 * Calls the licensing HTTP API. Each request gets a URI from GetUri, is signed by the injected
 * signer, and is sent through an HttpClient. GetResultAsync then deserializes the JSON body or
 * throws a problem-details exception. The server URL and keys are read lazily into a cached
 * snapshot. Every options change invalidates that snapshot and replaces the HttpClient, so a new
 * URL, keys or proxy take effect. Dispose stops the change callbacks and disposes the current
 * client.
 */
using CommunityToolkit.Diagnostics;
using Flurl;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using CyroRex.Expose.Net.Licensing.Exceptions;
using CyroRex.Expose.Net.Licensing.ExposeUsers;
using CyroRex.Expose.Net.Licensing.HttpApi.Problems;
using System.Net;

namespace CyroRex.Expose.Net.Licensing;

/// <summary>
/// Licensing API client.
/// </summary>
public sealed class LicensingClient : IDisposable
{
    /// <summary>
    /// The default API URL.
    /// </summary>
    public static readonly Uri DefaultServerUrl = new( "https://api.licensing.example", UriKind.Absolute );

    private readonly IHttpRequestMessageSigner _requestMessageSigner;
    private readonly IDisposable? _optionsChangedSubscription;
    /// <summary>
    /// Holds the URL and credentials taken from options. It is reset by OnOptionsChanged and
    /// rebuilt on the next read.
    /// </summary>
    private readonly LazyCache<LicensingClientOptionsSnapshot> _lazyOptionsSnapshot;

    /// <summary>
    /// Not readonly because an options change disposes it and assigns a new client built with the
    /// new proxy.
    /// </summary>
    private HttpClient _client;
    private bool _disposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="LicensingClient"/> class.
    /// </summary>
    public LicensingClient(
        IOptionsMonitor<LicensingClientOptions> options,
        IHttpRequestMessageSigner requestMessageSigner,
        ILoggerFactory loggerFactory )
    {
        Guard.IsNotNull( options );
        Guard.IsNotNull( requestMessageSigner );
        Guard.IsNotNull( loggerFactory );

        // Read once, so the first client and the initial invalidation both use the same options
        // value.
        var currentOptions = options.CurrentValue;
        _client = CreateClient( currentOptions );

        _requestMessageSigner = requestMessageSigner;
        // The subscription is kept so Dispose can stop change callbacks.
        _optionsChangedSubscription = options.OnChange( OnOptionsChanged );

        // The factory reads CurrentValue when invoked, so after an invalidation the snapshot
        // reflects the latest options. A null ServerUrl falls back to DefaultServerUrl.
        _lazyOptionsSnapshot = new LazyCache<LicensingClientOptionsSnapshot>( () =>
        {
            var o = options.CurrentValue;
            return new LicensingClientOptionsSnapshot(
                    o.ServerUrl ?? DefaultServerUrl,
                    new ApiCredentials( o.PublicKey, o.PrivateKey ) );
        } );

        // Passes false because the client was just built from these options, so only the snapshot
        // is reset.
        OnOptionsChanged( currentOptions, false );
    }

    /// <summary>
    /// API url.
    /// </summary>
    public Uri Url => _lazyOptionsSnapshot.Value.Url;

    /// <summary>
    /// API credentials.
    /// </summary>
    private ApiCredentials Credentials => _lazyOptionsSnapshot.Value.Credentials;

    /// <summary>
    /// Callback for the options monitor. Each change also rebuilds the HTTP client.
    /// </summary>
    private void OnOptionsChanged( LicensingClientOptions options )
    {
        OnOptionsChanged( options, true );
    }

    private void OnOptionsChanged( LicensingClientOptions options, bool recreateClient )
    {
        _lazyOptionsSnapshot.Invalidate();

        if ( recreateClient )
        {
            // CreateClient sets disposeHandler, so disposing the old client also disposes its
            // handler.
            _client.Dispose();
            _client = CreateClient( options );
        }
    }

    public async Task<string?> GetAuthTokenForCurrentUserAsync(
            GetAuthTokenRequest request,
            CancellationToken cancellationToken = default )
    {
        Guard.IsNotNull( request );

        // Starts from an empty collection. organizationId is added only when the request has one.
        var queryParams = new Flurl.QueryParamCollection( null );
        queryParams.Add( "subdomainName", request.SubdomainName );
        
        if ( request.OrganizationId != null )
            queryParams.Add( "organizationId", request.OrganizationId.Value.ToString() );

        var uri = GetUri(
                Url,
                Url_UsersSelf_ExposeUser_AuthToken,
                queryParams );

        using var requestMessage = new HttpRequestMessage( HttpMethod.Get, uri );
        await SignRequestAsync( requestMessage, cancellationToken ).ConfigureAwait( false );

        using var responseMessage = await SendRequestAsync( requestMessage, cancellationToken ).ConfigureAwait( false );
        // A 404 means no such user and yields null instead of an exception. It is checked here
        // because GetResultAsync throws for any non-success status.
        if ( responseMessage.StatusCode == HttpStatusCode.NotFound )
        {
            return null;    // user not found
        }

        return await GetResultAsync<string?>( responseMessage, cancellationToken ).ConfigureAwait( false );
    }

    private Task<HttpResponseMessage> SendRequestAsync( HttpRequestMessage requestMessage, CancellationToken cancellationToken = default )
    {
        return _client.SendAsync( requestMessage, cancellationToken );
    }

    private Task SignRequestAsync( HttpRequestMessage requestMessage, CancellationToken cancellationToken = default )
    {
        return _requestMessageSigner.SignRequestAsync( requestMessage, cancellationToken );
    }

    private async Task<string> GetContentAsync( HttpResponseMessage responseMessage, CancellationToken cancellationToken = default )
    {
        return await responseMessage.Content.ReadAsStringAsync( cancellationToken ).ConfigureAwait( false );
    }

    private async Task<T> GetResultAsync<T>( HttpResponseMessage responseMessage, CancellationToken cancellationToken = default )
            where T : class
    {
        // Any status outside 2xx becomes an exception built from the response body.
        if ( !responseMessage.IsSuccessStatusCode )
        {
            throw await GetProblemDetailsExceptionAsync( responseMessage, cancellationToken ).ConfigureAwait( false );
        }

        // A 204 response yields null without the body being read.
        if ( responseMessage.StatusCode is HttpStatusCode.NoContent or HttpStatusCode.NotFound )
        {
            return default!;
        }

        var content = await GetContentAsync( responseMessage, cancellationToken ).ConfigureAwait( false );

        return Deserialize<T>( content )!;
    }

    /// <summary>
    /// Reads the problem details from <paramref name="responseMessage"/>'s 
    /// content and creates an exception.
    /// </summary>
    internal async Task<ProblemDetailsException> GetProblemDetailsExceptionAsync( HttpResponseMessage responseMessage, CancellationToken cancellationToken = default )
    {
        // Precondition: only failed responses are accepted.
        if ( responseMessage.IsSuccessStatusCode )
            throw new ArgumentException( "Response has success status code.", nameof( responseMessage ) );

        var content = await GetContentAsync( responseMessage, cancellationToken ).ConfigureAwait( false );
        ExposeProblemDetails? details;
        // A body that is not valid JSON, such as an HTML error page, is treated as having no
        // details.
        try
        {
            details = Deserialize<ExposeProblemDetails>( content );
        }
        catch ( JsonException )
        {
            details = null;
        }

        // Validation errors carry extra fields, so the same body is read again as
        // ValidationProblemDetails. If that read gives null, the general exception is used
        // instead.
        if ( details?.Error is ExposeError.Validation )
        {
            var valDetails = Deserialize<AspNetCore.Mvc.ValidationProblemDetails>( content );

            if ( valDetails is not null )
            {
                return new ValidationProblemDetailsException( valDetails );
            }
        }

        // Example: a 502 with an empty body deserializes to null details and gives
        // ProblemDetailsException(502).
        return details is not null
            ? new ExposeProblemDetailsException( details )
            : new ProblemDetailsException( (int) responseMessage.StatusCode );
    }

    /// <summary>
    /// Deserializes json.
    /// </summary>
    private T? Deserialize<T>( string json )
    {
        return JsonConvert.DeserializeObject<T>( json );
    }

    /// <summary>
    /// The proxy comes from options. disposeHandler true ties the handler's lifetime to the client.
    /// </summary>
    private HttpClient CreateClient( LicensingClientOptions options )
    {
        return new HttpClient(
                    new HttpClientHandler
                    {
                        Proxy = options.Proxy
                    },
                    disposeHandler: true );
    }

    public void Dispose()
    {
        // Repeated calls do nothing.
        if ( _disposed )
            return;

        // Unsubscribing before the client is disposed keeps a later change callback from building
        // a new client.
        _optionsChangedSubscription?.Dispose();
        _client.Dispose();
        _disposed = true;
    }

    #region Utilities

    const string Url_UsersSelf_ExposeUser_AuthToken = "/api/v1.0/users/self/expose-user/auth-token";

    /// <summary>
    /// Gets relative URI, based on base URI.
    /// </summary>
    /// <param name="path">Absolute path of requested resource.</param>
    internal static Uri GetUri( Uri baseUri, string path, Flurl.QueryParamCollection queryParams )
    {
        var uriBuilder = new UriBuilder( baseUri );

        // Parameters already in the base URI are kept, and the new ones are appended after them.
        var uriQuery = new Flurl.QueryParamCollection( baseUri.GetComponents( UriComponents.Query, UriFormat.Unescaped ) );
        foreach ( var param in queryParams )
        {
            uriQuery.Add( param.Name, param.Value );
        }

        // Trimming slashes lets Combine join the path to the base path with one separator, so a
        // base path is kept rather than replaced.
        uriBuilder.Path = Flurl.Url.Combine(
            baseUri.GetComponents( UriComponents.Path, UriFormat.Unescaped ),
            path.Trim( '/' )
        );

        uriBuilder.Query = uriQuery.ToString();

        return uriBuilder.Uri;
    }

    #endregion // Utilities

    /// <summary>
    /// Both values come from one options read, so Url and Credentials never mix old and new
    /// settings.
    /// </summary>
    private sealed class LicensingClientOptionsSnapshot
    {
        public LicensingClientOptionsSnapshot( Uri url, ApiCredentials credentials )
        {
            Guard.IsNotNull( url );
            Guard.IsNotNull( credentials );

            Url = url;
            Credentials = credentials;
        }

        public Uri Url { get; }

        public ApiCredentials Credentials { get; }
    }
}
