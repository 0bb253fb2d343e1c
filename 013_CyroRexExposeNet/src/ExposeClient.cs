/*
 * Connects a local router to an Expose server over HTTP and a socket hub, and carries proxied
 * requests from the server to local endpoints. Every HTTP call is signed with the configured
 * credentials when there are any. Timeouts come from cancellation tokens, because the shared
 * HttpClient has an infinite timeout. A proxy is opened in one of two ways. The streaming GET
 * reads one JSON message per line and queues each to the message processor. The socket path
 * authenticates on the first connect and again on every reconnect. The message handler calls back
 * into this client to report each request as completed or failed. Disposal cancels the shared
 * termination token, which ends any running proxy stream.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Diagnostics;
using Flurl;
using Microsoft.AspNetCore.Http.Connections.Client;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using CyroRex.Cloneable;
using CyroRex.Expose.Net.Exceptions;
using CyroRex.Expose.Net.Problems;
using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Routing;
using CyroRex.Expose.Net.Subdomains;
using CyroRex.Expose.Net.Tunneling;
using CyroRex.Expose.Net.Users;
using CyroRex.NWS4;
using CyroRex.RFC7807;
using ProblemDetailsException = CyroRex.Expose.Net.Exceptions.ProblemDetailsException;
using StatusCodeProblemDetails = CyroRex.Expose.Net.Problems.StatusCodeProblemDetails;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace CyroRex.Expose.Net;

/// <summary>
/// Owns one HttpClient, one socket client and one message queue processor for its whole lifetime,
/// and releases them in DisposeAsync.
/// </summary>
public class ExposeClient : IAsyncDisposable
{        
    /// <summary>
    /// Receives every message parsed from a streaming proxy in CreateProxyAsync, together with that
    /// proxy's combined cancellation token.
    /// </summary>
    private readonly TunnelEndpointMessageProcessor _tunnelEndpointMessageQueueProcessor;        
    /// <summary>
    /// Cancelled in DisposeAsync. Its token is linked into each streaming proxy's token and is
    /// passed to the hub access-token request, so disposal stops both.
    /// </summary>
    private readonly CancellationTokenSource _terminationTokenSource;
    /// <summary>
    /// Used only when Credentials is not null; with no credentials, requests go out unsigned.
    /// </summary>
    private readonly IHttpRequestMessageSigner _requestMessageSigner;        
    /// <summary>
    /// Built with an infinite timeout; each call sets its own limit through a linked token.
    /// </summary>
    private readonly HttpClient _client;

    /// <summary>
    /// Public entry point that signs requests with an NWS4 authorization header signer using the
    /// default date-time provider.
    /// </summary>
    public ExposeClient(ExposeClientOptions options, IExposeRouter router, ILoggerFactory loggerFactory)
        : this(options, router, new NWS4AuthorizationHeaderSigner(DefaultDateTimeProvider.Instance, loggerFactory),
            loggerFactory)
    {
    }

    /// <summary>
    /// Lets a different request signer be injected. The router is passed on without being
    /// null-checked here.
    /// </summary>
    internal ExposeClient(
        ExposeClientOptions options,
        IExposeRouter router,
        IHttpRequestMessageSigner requestMessageSigner,
        ILoggerFactory loggerFactory)
    {
        Guard.IsNotNull(options);
        Guard.IsNotNull(requestMessageSigner);
        Guard.IsNotNull(loggerFactory);
            
        // Must be assigned before CreateClient, because CreateClient logs through Logger.
        Logger = loggerFactory.CreateLogger<ExposeClient>();
            
        _client = CreateClient(options);
        _requestMessageSigner = requestMessageSigner;
        _terminationTokenSource = new();

        Url = options.ServerUrl;
        Credentials = options.Credentials;
        RequestTimeout = options.RequestTimeout.DeepClone();
        TerminationToken = _terminationTokenSource.Token;

        var exposeSocketClientOptions = options.GetExposeSocketClientOptions();
        var exposeProxyManagerOptions = options.GetExposeProxyManagerOptions();
        var exposeProxyManagerLogger = loggerFactory.CreateLogger<ExposeProxyManager>();
        var proxyManager = new ExposeProxyManager(exposeProxyManagerOptions, exposeProxyManagerLogger);
        var exposeSocketClientLogger = loggerFactory.CreateLogger<ExposeSocketClient>();            
        // A single request processor is shared by the socket client and the queue processor, so
        // both proxy paths go through the same proxy manager and router.
        RequestProcessor = new(proxyManager, router, loggerFactory);

        var messageHandlerLogger = loggerFactory.CreateLogger<TunnelEndpointMessageHandler>();
        // The handler sees this client only through the ApiTunnelExposeClient wrapper, which
        // exposes just the complete and fail calls.
        var messageHandler = new TunnelEndpointMessageHandler(new ApiTunnelExposeClient(this), messageHandlerLogger);
        var messageProcessorLogger = loggerFactory.CreateLogger<TunnelEndpointMessageProcessor>();
        _tunnelEndpointMessageQueueProcessor = new(messageHandler, RequestProcessor, messageProcessorLogger);
            
        // The socket client gets GetHubAccessTokenAsync as its token factory, so each hub
        // connection asks the server for a fresh access token.
        Socket = new ExposeSocketClient(GetHubAccessTokenAsync, RequestProcessor, exposeSocketClientOptions, loggerFactory);
        // Assigned last; only the request and response helpers use it, not the constructor.
        JsonSerializer = CreateDefaultJsonSerializer();
    }

    private static JsonSerializer CreateDefaultJsonSerializer()
    {
        // The serializer uses the API's default settings and is used both to write request bodies
        // and to read responses.
        var settings = new JsonSerializerSettings().ConfigureApiDefaults();            
        return JsonSerializer.CreateDefault(settings);
    }

    public Uri Url { get; }        
    private ApiCredentials? Credentials { get; }            
    internal ExposeSocketClient Socket { get; }                
    private TunnelEndpointProxyRequestProcessor RequestProcessor { get; }        
    private JsonSerializer JsonSerializer { get; }
    private ILogger<ExposeClient> Logger { get; }
    private ExposeClientRequestTimeoutOptions RequestTimeout { get; }
    private CancellationToken TerminationToken { get; }        

    /// <summary>
    /// Adapts the token request to the socket client's parameterless factory. It uses
    /// TerminationToken because the factory has no cancellation parameter.
    /// </summary>
    private async Task<string?> GetHubAccessTokenAsync()
    {
        var response = await GetHubsAccessTokenAsync(TerminationToken).ConfigureAwait(false);
        return response.Token;
    }

    /// <summary>
    /// Sends a signed GET with the default timeout. It throws a problem-details exception on a
    /// non-success status and InvalidOperationException on a 204 or a non-JSON body.
    /// </summary>
    public async Task<HubAccessTokenDto> GetHubsAccessTokenAsync(CancellationToken cancellationToken = default)
    {
        var uri = GetUri(Url, "/api/v1.0/users/self/hubs/access-token");
        var requestMessage = new HttpRequestMessage(HttpMethod.Get, uri);
        await SignRequestAsync(requestMessage, Credentials, cancellationToken).ConfigureAwait(false);
            
        var responseMessage = await SendRequestAsync(requestMessage, RequestTimeout.Default, cancellationToken).ConfigureAwait(false);            
        return await GetNotNullResult<HubAccessTokenDto>(responseMessage, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Keeps a socket-based proxy open until the connection ends. It returns normally only when the
    /// socket closes without an error. It throws on a close with an error or on an authentication
    /// failure, and ends as cancelled when the token fires.
    /// </summary>
    public async Task CreateSocketProxyAsync(
        AuthenticateRequestDto request,
        IExposeClientCreateProxyInterceptor? interceptor, 
        CancellationToken cancellationToken = default)
    {
        // The only completion signal for the whole call. Each handler below finishes it with
        // TrySet calls, so whichever outcome comes first wins and later ones are ignored.
        var tcs = new TaskCompletionSource();
        try
        {
            Socket.Closed += Connection_OnClosed;
            Socket.Reconnecting += Connection_OnReconnecting;
            Socket.Reconnected += Connection_OnReconnected;        
            // The registration is disposed when the try block ends, before the handlers are
            // unsubscribed in finally.
            await using var registration = cancellationToken.Register(Connection_OnCancellation);
                
            var connectionId = await Socket.ConnectAsync(cancellationToken).ConfigureAwait(false);
            // The first connection is authenticated by calling the reconnect handler directly, so
            // the first connect and every later reconnect share the same authentication and error
            // mapping.
            await Connection_OnReconnected(connectionId).ConfigureAwait(false);
            await tcs.Task.ConfigureAwait(false);
        }
        finally
        {            
            Socket.Reconnected -= Connection_OnReconnected;
            Socket.Reconnecting -= Connection_OnReconnecting;
            Socket.Closed -= Connection_OnClosed;
        }

        Task Connection_OnReconnecting(Exception? error)
        {
            // A reconnect caused by an error is logged at Error level; a reconnect with no error
            // is logged at Information level.
            Logger.Log(error != null ? LogLevel.Error : LogLevel.Information, error, "Reconnecting");
            return Task.CompletedTask;
        }

        async Task Connection_OnReconnected(string? connectionId)
        {
            Logger.LogInformation("Reconnected with connection Id {ConnectionId}", connectionId);

            try
            {
                // Authentication uses the caller's token, so a cancelled caller makes this throw
                // OperationCanceledException, which the catch below turns into a cancelled task.
                var response = await Socket.AuthenticateAsync(request, cancellationToken).ConfigureAwait(false);
                if (response.IsSuccessful)
                {
                    // Runs after every successful authentication, including each reconnect, so the
                    // interceptor can be notified more than once.
                    interceptor?.ProxyCreated();
                    return;
                }

                // Only the first subdomain error is turned into problem details; any others are
                // dropped.
                var subdomainError = response.Error.Subdomains?.FirstOrDefault();
                ExposeProblemDetails problemDetails;
                    
                if (subdomainError != null)
                {
                    // Known reasons map to specific problem types; an unknown reason still fails
                    // the call with ProxyUnspecified.
                    problemDetails = subdomainError.Reason switch
                    {
                        AuthenticateSubdomainErrorReason.NotFound =>
                            new ProxySubdomainNotFoundProblemDetails(subdomainError.SubdomainName),
                        AuthenticateSubdomainErrorReason.Forbidden =>
                            new ProxySubdomainForbiddenProblemDetails(subdomainError.SubdomainName),
                        AuthenticateSubdomainErrorReason.Invalid =>
                            new ProxySubdomainInvalidProblemDetails(subdomainError.SubdomainName),
                        AuthenticateSubdomainErrorReason.InUse =>
                            new ProxySubdomainInUseProblemDetails(subdomainError.SubdomainName),
                        _ => new ExposeProblemDetails(
                            null,
                            $"Failed to authenticate subdomain: {subdomainError.SubdomainName} with reason {subdomainError.Reason}",
                            null,
                            null,
                            null,
                            ExposeError.ProxyUnspecified)
                    };
                }
                else if (response.Error.Message != null)
                {                        
                    // A message with no subdomain errors is still reported as ProxyUnspecified,
                    // with the server's message appended to the text.
                    problemDetails = new(null, "Failed to authenticate subdomain: " + response.Error.Message,
                        null, null, null, ExposeError.ProxyUnspecified);
                }
                else
                {                        
                    // With neither a subdomain error nor a message, the failure is reported as an
                    // unspecified error.
                    problemDetails = new(null, "Failed to authenticate", null, null, null, ExposeError.Unspecified);
                }

                var exception = new ExposeProblemDetailsException(problemDetails);                    
                // Authentication failure ends the whole call, even when the failure happens on a
                // reconnect.
                tcs.TrySetException(exception);
            }
            catch (OperationCanceledException ex)
            {
                // Keeps the token that caused the cancellation, so the awaiting caller sees a
                // cancelled task rather than a fault.
                tcs.TrySetCanceled(ex.CancellationToken);
            }
            catch(Exception ex)
            {
                // Any other failure during authentication faults the call with the original
                // exception.
                tcs.TrySetException(ex);
            }
        }

        // Closing is the normal way the call finishes: a close with no error completes it
        // successfully.
        Task Connection_OnClosed(Exception? error)
        {
            Logger.Log(error != null ? LogLevel.Error : LogLevel.Information, error, "Connection closed");

            if(error != null)
            {
                tcs.TrySetException(error);
            }
            else
            {
                tcs.TrySetResult();
            }

            return Task.CompletedTask;
        }

        // Called through the token registration, so a cancellation stops the wait even while the
        // socket stays open.
        void Connection_OnCancellation() => tcs.TrySetCanceled(cancellationToken);
    }

    /// <summary>
    /// Convenience overload with no interceptor.
    /// </summary>
    public Task CreateProxyAsync(
        AuthenticateRequestDto request,
        CancellationToken cancellationToken = default) => 
        CreateProxyAsync(request, null, cancellationToken);

    /// <summary>
    /// Opens a long-lived streaming GET. The server sends one JSON message per line, and each
    /// message is queued for processing until the stream ends, the token fires, or a handler calls
    /// CancelProxy. For example, Subdomains ["a","b"] adds subdomains=a&amp;subdomains=b next to
    /// sharedUrl and deviceId.
    /// </summary>
    public async Task CreateProxyAsync(
        AuthenticateRequestDto request,
        IExposeClientCreateProxyInterceptor? interceptor,
        CancellationToken cancellationToken = default)
    {
        Guard.IsNotNull(request);
        var query = new QueryParamCollection();
        query.Add("sharedUrl", request.SharedUrl.OriginalString);
        foreach (var subdomain in request.Subdomains)
        {
            query.Add("subdomains", subdomain);
        }
        query.Add("deviceId", request.DeviceId);
            
        var uri = GetUri(Url, "/api/v1.0/proxy", query);
            
        Logger.LogInformation("Creating proxy from subdomains {Subdomains} to {SharedUrl} from device {DeviceId}",
            string.Join(",", request.Subdomains), request.SharedUrl,
            request.DeviceId ?? "(unknown)");                                                
            
        using var requestMessage = new HttpRequestMessage(HttpMethod.Get, uri);
        await SignRequestAsync(requestMessage, Credentials, cancellationToken).ConfigureAwait(false);            
            
        // The combined token fires on caller cancellation, on disposal, or when
        // RequestTimeout.Proxy elapses. That timeout bounds the whole proxy session, not just the
        // opening request.
        using var messageCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, TerminationToken);
        messageCts.CancelAfter(RequestTimeout.Proxy);            
        // Reassigned so that sending, reading and every queued entry all share the combined token.
        cancellationToken = messageCts.Token;            

        // ResponseHeadersRead makes SendAsync return once the headers arrive, so the body can be
        // read as an open-ended stream.
        using var responseMessage =
            await _client.SendAsync(requestMessage, HttpCompletionOption.ResponseHeadersRead, cancellationToken)
                .ConfigureAwait(false);
        // A non-success status throws before any message is read, and the interceptor is not
        // notified.
        await EnsureSuccessStatusCodeAsync(responseMessage, cancellationToken).ConfigureAwait(false);

        await using var stream = await responseMessage.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);
        using var streamReader = new StreamReader(stream);

        // Messages are read with a fresh default Newtonsoft serializer, not the API-configured
        // JsonSerializer property.
        var jsonSerializer = new Newtonsoft.Json.JsonSerializer();

        Logger.LogInformation("Created proxy for subdomains {Subdomains} to {SharedUrl} from device {DeviceId}",
            string.Join(",", request.Subdomains), request.SharedUrl,
            request.DeviceId ?? "(unknown)");                                                

        // Notified once the server has accepted the proxy, before the first message arrives.
        interceptor?.ProxyCreated();

        // Set by CancelProxy so that the errors caused by closing the reader can be told apart
        // from real failures.
        var proxyCancelled = false;
        while (!cancellationToken.IsCancellationRequested)
        {
            string? messageJson = null;
            try
            {
                // A null result means the server ended the stream.
                messageJson = await streamReader.ReadLineAsync(cancellationToken).ConfigureAwait(false);
                if(messageJson == null)
                {
                    Logger.LogInformation("Server closed the connection");                    
                }
            }
            catch (IOException ex)
            {
                Logger.LogWarning(ex, "Unable to read the stream");
            }
            catch (Exception ex) when (proxyCancelled && ex is ObjectDisposedException or OperationCanceledException)
            {
                Logger.LogInformation("Proxy stream reading stopped");
            }

            if (messageJson == null)
            {
                break;
            }
                                
            Logger.LogInformation("Received message: {MessageJson}", messageJson);
            using var messageStringReader = new StringReader(messageJson);
            await using var jsonReader = new JsonTextReader(messageStringReader);

            TunnelEndpointMessage? message;
            try
            {
                // A line that fails to bind to TunnelEndpointMessage is logged and skipped, and
                // the stream stays open.
                message = jsonSerializer.Deserialize<TunnelEndpointMessage>(jsonReader);
            }
            catch (JsonSerializationException ex)
            {
                Logger.LogError(ex, "Failed to deserialize message");
                continue;
            }

            // A line holding JSON null deserializes to null and is skipped.
            if (message == null)
            {
                Logger.LogWarning("Received null message");
                continue;
            }

            // Each entry carries the proxy's combined token and the CancelProxy callback, so a
            // handler can end this stream.
            var entry = new TunnelEndpointMessageQueueEntry(message, cancellationToken, CancelProxy);
            _tunnelEndpointMessageQueueProcessor.Enqueue(entry);
        }

        // Logged only when the loop ends without an exception.
        Logger.LogInformation("Terminated proxy for subdomains {Subdomains} to {SharedUrl} from device {DeviceId}",
            string.Join(",", request.Subdomains), request.SharedUrl,
            request.DeviceId ?? "(unknown)");

        // Sets the flag first, then closes the reader to unblock a pending ReadLineAsync, then
        // cancels the combined token. ObjectDisposedException is ignored in case the method has
        // already returned and disposed these objects.
        void CancelProxy()
        {
            proxyCancelled = true;
            try
            {
                streamReader.Close();
                messageCts.TryCancel();
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }

    /// <summary>
    /// Reports a proxied request as done with a JSON POST to the v2.0 endpoint. Failures from
    /// sending or from the status check are caught and logged at Debug level, not rethrown. Signing
    /// happens outside that try block.
    /// </summary>
    public async Task CompleteProxyAsync(
        CompleteProxyRequestDto request,
        CancellationToken cancellationToken = default)
    {            
        var uri = GetUri(Url, "/api/v2.0/proxy/complete");
        var requestMessage = new HttpRequestMessage(HttpMethod.Post, uri)
        {
            Content = SerializeContent(request)
        };
        await SignRequestAsync(requestMessage, Credentials, cancellationToken).ConfigureAwait(false);            

        Logger.LogInformation(
            "Completing proxy request {RequestId} for subdomain {Subdomain}", request.RequestId, request.Subdomain);
        // The stopwatch is stopped only on failure; on success the elapsed time is read while it
        // is still running, which gives the same value.
        var sw = Stopwatch.StartNew();
        Exception? error = null;
        try
        {
            var responseMessage =
                await SendRequestAsync(requestMessage, RequestTimeout.Default, cancellationToken)
                    .ConfigureAwait(false);
            await EnsureSuccessStatusCodeAsync(responseMessage, cancellationToken).ConfigureAwait(false);
        }
        catch(Exception ex)
        {
            sw.Stop();
            error = ex;
        }
        Logger.LogDebug(error, "Completed proxy request {RequestId} for subdomain {Subdomain} in {Timeout}ms",
            request.RequestId, request.Subdomain, sw.ElapsedMilliseconds);
    }

    /// <summary>
    /// Reports a proxied request as failed with a JSON POST to the v1.0 endpoint, using the same
    /// catch-and-log handling as CompleteProxyAsync.
    /// </summary>
    public async Task FailProxyAsync(
        FailProxyRequestDto request,
        CancellationToken cancellationToken = default)
    {            
        var uri = GetUri(Url, "/api/v1.0/proxy/fail");
        var requestMessage = new HttpRequestMessage(HttpMethod.Post, uri)
        {
            Content = SerializeContent(request)
        };
        await SignRequestAsync(requestMessage, Credentials, cancellationToken).ConfigureAwait(false);            

        Logger.LogInformation(
            "Failing proxy request {RequestId} for subdomain {Subdomain} with reason {Reason}",
            request.RequestId, request.Subdomain, request.Reason);
        var sw = Stopwatch.StartNew();
        Exception? error = null;            
        try
        {
            var responseMessage =
                await SendRequestAsync(requestMessage, RequestTimeout.Default, cancellationToken)
                    .ConfigureAwait(false);
            await EnsureSuccessStatusCodeAsync(responseMessage, cancellationToken).ConfigureAwait(false);
        }
        catch(Exception ex)
        {
            sw.Stop();
            error = ex;
        }
        Logger.LogDebug(error, "Failed proxy request {RequestId} for subdomain {Subdomain} in {Timeout}ms",
            request.RequestId, request.Subdomain, sw.ElapsedMilliseconds);            
    }
        
    /// <summary>
    /// Serializes the payload with the configured serializer into a UTF-8 body with the
    /// application/json content type.
    /// </summary>
    private StringContent SerializeContent<T>(T payload)
    {
        using var stringWriter = new StringWriter();            
        JsonSerializer.Serialize(stringWriter, payload);

        return new(stringWriter.ToString(), Encoding.UTF8, "application/json");
    }

    /// <summary>
    /// Adds a per-request timeout through a linked token, because the HttpClient itself never times
    /// out. For example, a 30-second timeout cancels the send after 30 seconds.
    /// Timeout.InfiniteTimeSpan skips the linked source, so only the caller's token applies.
    /// </summary>
    private async Task<HttpResponseMessage> SendRequestAsync(
        HttpRequestMessage requestMessage,
        TimeSpan timeout,
        CancellationToken cancellationToken = default)
    {
        CancellationTokenSource? cts = null;
        try
        {
            if (timeout != Timeout.InfiniteTimeSpan)
            {                    
                cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                cts.CancelAfter(timeout);                
                cancellationToken = cts.Token;
            }

            return await _client.SendAsync(requestMessage, cancellationToken).ConfigureAwait(false);
        }
        finally
        {
            // The linked source is disposed once SendAsync has returned. By default SendAsync
            // buffers the body, so later reads do not depend on this token.
            cts?.Dispose();
        }
    }
        
    private Task SignRequestAsync(
        HttpRequestMessage requestMessage,
        ApiCredentials? credentials,
        CancellationToken cancellationToken = default)
    {
        // With no credentials the request is sent unsigned, and the signer is not called.
        if (credentials == null) return Task.CompletedTask;
        return _requestMessageSigner.SignRequestAsync(requestMessage, credentials, cancellationToken);
    }

    private static async Task<string> GetContentAsync(
        HttpResponseMessage responseMessage,
        CancellationToken cancellationToken = default) =>
        await responseMessage.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
        
    /// <summary>
    /// Turns a non-success response into its problem-details exception and throws it; a success
    /// response passes through unchanged.
    /// </summary>
    private async Task EnsureSuccessStatusCodeAsync(HttpResponseMessage responseMessage, CancellationToken cancellationToken = default)
    {
        if (!responseMessage.IsSuccessStatusCode)
        {
            throw await GetProblemDetailsExceptionAsync(responseMessage, cancellationToken).ConfigureAwait(false);
        }
    }        
        
    /// <summary>
    /// Returns null for 204 No Content. A success body is deserialized only when its media type is
    /// exactly application/json; any other type, such as application/problem+json, throws
    /// InvalidOperationException.
    /// </summary>
    private async Task<T?> GetResultAsync<T>(HttpResponseMessage responseMessage, CancellationToken cancellationToken = default) where T : class
    {
        if (!responseMessage.IsSuccessStatusCode)
        {
            throw await GetProblemDetailsExceptionAsync(responseMessage, cancellationToken).ConfigureAwait(false);
        }
            
        if(responseMessage.StatusCode == HttpStatusCode.NoContent) return null;

        var json = await GetContentAsync(responseMessage, cancellationToken).ConfigureAwait(false);
        if (responseMessage.Content.Headers.ContentType?.MediaType == "application/json")
        {                
            return DeserializeJson<T>(json);
        }               

        throw new InvalidOperationException("Invalid response format.");                
    }

    private async Task<T> GetNotNullResult<T>(HttpResponseMessage responseMessage, CancellationToken cancellationToken = default) where T : class
    {
        var result = await GetResultAsync<T>(responseMessage, cancellationToken).ConfigureAwait(false);
        // Also triggered when the body is JSON null, because that deserializes to null.
        if(result == null) throw new InvalidOperationException("Received null response.");
        return result;
    }

    /// <summary>
    /// Builds, but does not throw, the exception for a failed response. A JSON or problem+json body
    /// becomes ExposeProblemDetails, and a Validation error is parsed again as
    /// ValidationProblemDetails. Any other media type yields status-only problem details, and the
    /// body is ignored.
    /// </summary>
    internal async Task<ProblemDetailsException> GetProblemDetailsExceptionAsync(
        HttpResponseMessage responseMessage,
        CancellationToken cancellationToken = default)
    {
        if (responseMessage.IsSuccessStatusCode)
        {
            // Calling this with a success response is a usage error, not a server problem.
            throw new ArgumentException("Response has success status code.", nameof(responseMessage));
        }

        string json = await GetContentAsync(responseMessage, cancellationToken).ConfigureAwait(false);

        var mediaType = responseMessage.Content.Headers.ContentType?.MediaType;
        ProblemDetails? problemDetails = mediaType is "application/json" or "application/problem+json"
            ? DeserializeJson<ExposeProblemDetails>(json)
            : new StatusCodeProblemDetails((int)responseMessage.StatusCode);
            
        if(problemDetails is ExposeProblemDetails exposeProblemDetails)
        {
            if (exposeProblemDetails.Error == ExposeError.Validation)
            {
                // The same body is parsed a second time, so the validation-specific fields are
                // kept.
                var validationProblemDetails = DeserializeJson<ValidationProblemDetails>(json);
                if(validationProblemDetails != null)
                {
                    // If the second parse yields null, the general Expose exception below is used
                    // instead.
                    return new ValidationProblemDetailsException(validationProblemDetails);
                }
            }
            return new ExposeProblemDetailsException(exposeProblemDetails);
        }

        if (problemDetails != null)
        {
            return new ProblemDetailsException(problemDetails);
        }
            
        // Reached only when a JSON body deserialized to null, for example the literal null; the
        // status code alone is then reported.
        return new ProblemDetailsException((int)responseMessage.StatusCode);
    }
        
    internal T? DeserializeJson<T>(string json)
    {
        try
        {
            // The text is parsed into a JToken first, so malformed JSON is logged along with the
            // body before the exception is rethrown.
            var jtoken = JToken.Parse(json);
            return DeserializeJson<T>(jtoken);
        }
        catch(JsonReaderException ex)
        {
            Logger.LogError(ex, "Failed to deserialize JSON response: {Json}", json);
            throw;
        }
    }

    private T? DeserializeJson<T>(JToken jToken)
    {                
        // Binds with the API-configured serializer, so its settings apply to every response model.
        return jToken.ToObject<T>(JsonSerializer);
    }

    private HttpClient CreateClient(ExposeClientOptions options)
    {
        // Keep-alive pings and the outbound proxy come from the options.
        var handler = new SocketsHttpHandler
        {
            KeepAlivePingPolicy = options.KeepAlive.PingPolicy,
            KeepAlivePingDelay = options.KeepAlive.PingDelay,
            KeepAlivePingTimeout = options.KeepAlive.PingTimeout,                
            Proxy = options.Proxy
        };
        // Passing true makes the client own and dispose the handler. Timeout is infinite because
        // SendRequestAsync and CreateProxyAsync set their limits through tokens.
        var httpClient = new HttpClient(handler, true)
        {
            Timeout = Timeout.InfiniteTimeSpan
        };            
        // Every request carries the configured culture name as its Accept-Language header.
        httpClient.DefaultRequestHeaders.AcceptLanguage.Add(new(options.CultureInfoName));

        Logger.LogDebug(
            "Creating HttpClient with infinite timeout and keep-alive connection." +
            "Ping Policy: {PingPolicy}, Ping Delay: {PingDelay}, Ping Timeout: {PingTimeout}",
            options.KeepAlive.PingPolicy, options.KeepAlive.PingDelay, options.KeepAlive.PingTimeout);
        return httpClient;
    }

    internal static Uri GetUri(Uri baseUri, string path, QueryParamCollection? queryParams = null)
    {
        var builder = new UriBuilder(baseUri);
        // The base query is read unescaped and parsed so the added parameters are appended after
        // it; repeated names are kept, not replaced.
        var mergedQueryParams = new QueryParamCollection(baseUri.GetComponents(UriComponents.Query, UriFormat.Unescaped));
        if (queryParams != null)
        {
            foreach (var queryParam in queryParams)
            {
                mergedQueryParams.Add(queryParam.Name, queryParam.Value);
            }
        }
        // Slashes are trimmed from the path, so Url.Combine joins the two parts with exactly one
        // separator.
        builder.Path = Flurl.Url.Combine(baseUri.GetComponents(UriComponents.Path, UriFormat.Unescaped), path.Trim('/'));
        builder.Query = mergedQueryParams.ToString();
        return builder.Uri;
    }
        
    /// <summary>
    /// Disposes the HttpClient first, so in-flight requests end. It then cancels the termination
    /// token, which stops streaming proxies and any pending hub token fetch, and finally disposes
    /// the socket client.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        Logger.LogDebug("Disposing ExposeClient asynchronously");
            
        _client.Dispose();
        try
        {
            _terminationTokenSource.Cancel();
        }
        catch (ObjectDisposedException)
        {
            // The source is disposed only when Cancel reports it was already disposed.
            _terminationTokenSource.Dispose();
        }
        await Socket.DisposeAsync();
    }

    /// <summary>
    /// Gives the message handler only the complete and fail operations, both forwarded to the
    /// owning client.
    /// </summary>
    private class ApiTunnelExposeClient : ITunnelExposeClient
    {
        private readonly ExposeClient _client;

        public ApiTunnelExposeClient(ExposeClient client)
        {
            _client = client;
        }
        
        public Task CompleteProxyAsync(CompleteProxyRequestDto request, CancellationToken cancellationToken = default) =>
            _client.CompleteProxyAsync(request, cancellationToken);

        public Task FailProxyAsync(FailProxyRequestDto request, CancellationToken cancellationToken = default) => 
            _client.FailProxyAsync(request, cancellationToken);
    }
}
