/*
 * Wraps a WebSocketClient to speak a JSON request and response protocol: requests are serialized
 * to text messages, and incoming text is read first for its event name, then deserialized into the
 * matching response type. Events from the inner client are re-raised with this instance as sender,
 * and received messages are parsed before subscribers see them. Every awaited operation is linked
 * to a termination token that Dispose cancels, so pending calls end when the client is disposed.
 * Start hands control to the inner client, after which AuthenticateAsync, PingAsync and the send
 * methods can be used.
 */
using System.IO;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using CommunityToolkit.Diagnostics;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using CyroRex.DeferredObject.Json;
using CyroRex.WebSockets;
using JsonException = Newtonsoft.Json.JsonException;

namespace CyroRex.Expose.Net.Client
{
    internal sealed class ExposeSocketClient : IDisposable
    {
        /// <summary>
        /// Cancelled and then disposed in Dispose; Run and SendInstantlyAndReceiveAsync link it
        /// with the caller's token so disposal cancels their outstanding work.
        /// </summary>
        private readonly CancellationTokenSource _terminationTokenSource;
        private readonly JsonSerializer _jsonSerializer;
        private readonly WebSocketClient _client;

        public ExposeSocketClient(ExposeSocketClientOptions options, ILoggerFactory loggerFactory)
        {
            Guard.IsNotNull(options, nameof(options));
            Guard.IsNotNull(loggerFactory, nameof(loggerFactory));

            Logger = loggerFactory.CreateLogger<ExposeSocketClient>();

            // The serializer holds DeferredJsonObjectJsonConverter first, followed by any caller
            // converters in the order given.
            _jsonSerializer = CreateDefaultJsonSerializer(options.Converters);
            _client = CreateWebSocketClient(options, loggerFactory);

            _terminationTokenSource = new CancellationTokenSource();
            TerminationToken = _terminationTokenSource.Token;

            // Subscribed here and removed in Dispose; each handler forwards the event with this
            // instance as sender.
            _client.Received += OnReceived;
            _client.StateChanged += OnStateChanged;
            _client.Reconnecting += OnReconnecting;
            _client.Disconnected += OnDisconnected;
            _client.Disposing += OnDisposing;
            _client.Disposed += OnDisposed;
        }

        private static JsonSerializer CreateDefaultJsonSerializer(JsonConverter[]? converters)
        {
            var serializer = JsonSerializer.CreateDefault();
            serializer.Converters.Add(DeferredJsonObjectJsonConverter.Default);

            // A null converter array leaves only the deferred converter registered.
            foreach (var converter in converters ?? Enumerable.Empty<JsonConverter>())
            {
                serializer.Converters.Add(converter);
            }

            return serializer;
        }

        public event EventHandler? Disposing;

        public event EventHandler? Disposed;

        public event AsyncEventHandler<ClientMessageReceived>? Received;
        
        public event AsyncEventHandler<WebSocketStateChange>? StateChanged;

        public event AsyncEventHandler<ReconnectionInfo>? Reconnecting;

        public event AsyncEventHandler<DisconnectionInfo>? Disconnected;

        /// <summary>
        /// Throws ObjectDisposedException after Dispose instead of reading the disposed inner
        /// client.
        /// </summary>
        public WebSocketState State
        {
            get
            {
                ThrowIfDisposed();
                return _client.State;
            }
        }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Captured once in the constructor, so later reads don't touch the source that Dispose
        /// cancels and disposes.
        /// </summary>
        private CancellationToken TerminationToken { get; }

        private ILogger Logger { get; }

        internal void Start()
        {
            ThrowIfDisposed();
            _client.Start();
        }

        public void ForceReconnect()
        {
            ThrowIfDisposed();
            _client.ForceReconnect();
        }

        public Task PingAsync(CancellationToken cancellationToken = default)
        {
            ThrowIfDisposed();

            // Sends a ping without a payload and completes once it is sent; no pong is awaited
            // here.
            return Run(ct =>
            {
                var pingRequest = new Messages.Request.PingRequestMessage<object>();
                return SendInstantlyAsync(pingRequest, ct);
            }, cancellationToken);
        }

        public Task PingAsync<T>(T payload, CancellationToken cancellationToken = default)
        {
            ThrowIfDisposed();

            return Run(ct =>
            {
                var pingRequest = new Messages.Request.PingRequestMessage<T>(payload);
                return SendInstantlyAsync(pingRequest, ct);
            }, cancellationToken);
        }

        public async Task<AuthenticateResult> AuthenticateAsync(Uri sharedUrl, string subdomain, string? serverHost = null, CancellationToken cancellationToken = default)
        {
            ThrowIfDisposed();

            var sharedHostname = PrepareSharedUrl(sharedUrl);

            var auth = new AuthenticateRequest
            {
                Type = ConnectionType.Http,
                Host = sharedHostname,
                Subdomain = subdomain?.Length > 0 ? subdomain : null,
                ServerHost = serverHost?.Length > 0 ? serverHost : null
            };

            // Wrapped in Run so disposal cancels the wait for the server's reply.
            var response = await Run(ct => AuthenticateAsync(auth, ct), cancellationToken).ConfigureAwait(false);
            return new AuthenticateResult(response);
        }

        public void Dispose()
        {
            // Repeated calls return here, so the events below are raised once per instance.
            if (IsDisposed)
            {
                return;
            }

            Disposing?.Invoke(this, EventArgs.Empty);

            // Handlers are removed before the inner client is disposed, so its own Disposing and
            // Disposed events aren't forwarded a second time.
            _client.Received -= OnReceived;
            _client.StateChanged -= OnStateChanged;
            _client.Reconnecting -= OnReconnecting;
            _client.Disconnected -= OnDisconnected;
            _client.Disposing -= OnDisposing;
            _client.Disposed -= OnDisposed;

            try
            {
                // Cancel comes before Dispose so every linked operation observes the cancellation;
                // the catch covers a source that is already disposed.
                _terminationTokenSource.Cancel();
                _terminationTokenSource.Dispose();
            }
            catch (ObjectDisposedException)
            {
                /* NOP */
            }

            _client.Dispose();
            // Set only after the inner client is disposed, so Disposing handlers can still use
            // members guarded by ThrowIfDisposed.
            IsDisposed = true;

            Disposed?.Invoke(this, EventArgs.Empty);
        }

        private void LogMessage(WebSocketMessage webSocketMessage)
        {
        }

        private Task OnReceived(object sender, WebSocketMessage webSocketMessage, CancellationToken cancellationToken)
        {
            Messages.Response.ResponseMessage? responseMessage = null;
            LogMessage(webSocketMessage);

            // Deserialize text message to response message
            if (webSocketMessage.TryGetText(out var json))
            {
                try
                {
                    // An unknown event name throws NotSupportedException from
                    // GetResponseMessageType, so such messages are logged and dropped like
                    // malformed JSON.
                    responseMessage = DeserializeMessage(json);
                }
                catch (Exception exception)
                {
                    Logger.LogError(exception, "Failed to deserialize a text message: {Message}", json);
                    return Task.CompletedTask;
                }
            }

            var args = new ClientMessageReceived(webSocketMessage, responseMessage);
            // The callback wraps each call to h in a try/catch, so an exception thrown by a
            // subscriber is logged rather than passed back to the inner client.
            return Received.InvokeAsync(this, args, cancellationToken, async (h, s, p, ct) =>
            {
                try
                {
                    await h.InvokeAsync(s, p, ct).ConfigureAwait(false);
                }
                catch (Exception exception)
                {
                    Logger.LogError(exception, "Failed to invoke subscribers for received message");
                }
            });
        }

        private Task OnStateChanged(object sender, WebSocketStateChange args, CancellationToken token)
        {
            return StateChanged.InvokeAsync(this, args, token);
        }

        private Task OnReconnecting(object sender, ReconnectionInfo args, CancellationToken token)
        {
            return Reconnecting.InvokeAsync(this, args, token);
        }

        private Task OnDisconnected(object sender, DisconnectionInfo args, CancellationToken token)
        {
            return Disconnected.InvokeAsync(this, args, token);
        }

        private void OnDisposing(object sender, EventArgs e)
        {
            Disposing?.Invoke(this, e);
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            Disposed?.Invoke(this, e);
        }

        private async Task<AuthenticatedResponse> AuthenticateAsync(AuthenticateRequest request, CancellationToken cancellationToken = default)
        {
            // The reply is requested with IsExclusive and IsPrivate set and the highest possible
            // int priority.
            var authenticateRequest = new Messages.Request.AuthenticateRequestMessage(request);
            var receiveOptions = new ReceiveOptions
            {
                IsExclusive = true,
                Priority = int.MaxValue,
                IsPrivate = true
            };

            var responseMessage = await SendInstantlyAndReceiveAsync(authenticateRequest, receiveOptions, cancellationToken)
                .ConfigureAwait(false);
            
            // EnsureSuccess runs first, then the body is read as AuthenticatedResponse.
            responseMessage.EnsureSuccess();
            return responseMessage.EnsureResult<AuthenticatedResponse>();
        }

        public Task SendInstantlyAsync(Messages.Request.RequestMessage message, CancellationToken cancellationToken = default)
        {
            var jsonMessage = Serialize(message);
            // The serialized message converts implicitly to WebSocketMessage, which selects the
            // private overload; the call completes once the message is sent.
            return SendInstantlyAsync(jsonMessage, cancellationToken);
        }

        public async Task<Messages.Response.ResponseMessage> SendInstantlyAndReceiveAsync(Messages.Request.RequestMessage message, ReceiveOptions? receiveOptions = null, CancellationToken cancellationToken = default)
        {
            ThrowIfDisposed();

            // Links the caller's token with the termination token; the using disposes the linked
            // source when the call ends.
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, TerminationToken);

            var token = cts.Token;

            var jsonMessage = Serialize(message);

            WebSocketMessage response;
            try
            {
                response = await SendInstantlyAndReceiveAsync(jsonMessage, receiveOptions, token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // If the caller cancelled, this throws an exception tied to the caller's token;
                // otherwise, e.g. after Dispose, the original exception is rethrown.
                cancellationToken.ThrowIfCancellationRequested();
                throw;
            }

            var json = response.GetText();

            // A reply whose header deserializes to null becomes a SerializationException here.
            return DeserializeMessage(json) ??
                throw new SerializationException("Failed to deserialize a response message.");
        }

        public Task SendRawInstantlyAsync(byte[] data, CancellationToken cancellationToken = default)
        {
            ThrowIfDisposed();

            // Sends the bytes as one binary frame with no JSON framing.
            var message = WebSocketMessage.Binary(data);
            return SendInstantlyAsync(message, cancellationToken);
        }
        
        private async Task SendInstantlyAsync(WebSocketMessage message, CancellationToken cancellationToken = default)
        {
            if (message.IsText)
            {
                // Text messages are trace-logged with a "> " prefix before sending.
                Logger.LogTrace("> {Message}", message.GetText());
            }

            await _client.SendInstantlyAsync(message, cancellationToken).ConfigureAwait(false);
        }

        private async Task<WebSocketMessage> SendInstantlyAndReceiveAsync(WebSocketMessage message, ReceiveOptions? receiveOptions = null, CancellationToken cancellationToken = default)
        {
            if (message.IsText)
            {
                Logger.LogTrace("> {Message}", message.GetText());
            }

            // Waits for the inner client's reply matched to this message under the given receive
            // options.
            var response = await _client.SendInstantlyAndReceiveAsync(message, receiveOptions, cancellationToken).ConfigureAwait(false);
            LogMessage(response);

            return response;
        }

        internal Messages.Response.ResponseMessage? DeserializeMessage(string json)
        {
            // The first pass reads only the header to learn the event name; the whole JSON is then
            // deserialized again into the concrete type, e.g. {"event":"pong",...} becomes
            // PongResponseMessage.
            var header = Deserialize<Messages.MessageHeader>(json);
            if (header is null)
            {
                return null;
            }

            var messageType = GetResponseMessageType(header.Event);

            return (Messages.Response.ResponseMessage)Deserialize(json, messageType);
        }

        private T Deserialize<T>(string json)
        {
            return (T)Deserialize(json, typeof(T));
        }

        private object Deserialize(string json, Type type)
        {
            using var sr = new StringReader(json);
            using var reader = new JsonTextReader(sr);
            return _jsonSerializer.Deserialize(reader, type)!;
        }

        private string SerializeToJson(object value)
        {
            using var textWriter = new StringWriter();
            using var jsonWriter = new JsonTextWriter(textWriter);
            _jsonSerializer.Serialize(textWriter, value);
            return textWriter.ToString();
        }

        /// <summary>
        /// Rejects null before serializing and wraps the JSON text in a text message.
        /// </summary>
        private JsonWebSocketMessage Serialize(object value)
        {
            Guard.IsNotNull(value, nameof(value));

            var json = SerializeToJson(value);
            return new JsonWebSocketMessage(json);
        }

        /// <summary>
        /// Holds a serialized request as a text WebSocketMessage; the implicit conversion lets it
        /// be passed wherever a WebSocketMessage is expected.
        /// </summary>
        internal sealed class JsonWebSocketMessage
        {
            private readonly WebSocketMessage _message;

            public JsonWebSocketMessage(string json)
            {
                _message = WebSocketMessage.Text(json);
            }

            public string Json => _message.GetText();

            public static implicit operator WebSocketMessage(JsonWebSocketMessage jsonMessage)
            {
                Guard.IsNotNull(jsonMessage, nameof(jsonMessage));
                return jsonMessage._message;
            }
        }

        private WebSocketClient CreateWebSocketClient(ExposeSocketClientOptions clientOptions, ILoggerFactory loggerFactory)
        {
            // Default headers
            var headers = clientOptions.DefaultHeaders
                .ToDictionary(i => i.Key, i => i.Value);
            headers["Origin"] = clientOptions.Url.ToString();
            headers["User-Agent"] = "Ratchet-Pawl/0.3";
            headers["X-Expose-Control"] = "enabled";

            var clientSettings = new WebSocketClientOptions(clientOptions.Url)
            {
                DefaultRequestHeaders = headers,
                BufferSize = WebSocketClientOptions.DefaultBufferSize,
                Reconnect = clientOptions.Reconnect,
                ReconnectPolicy = clientOptions.ReconnectPolicy,
                ResponseTimeout = clientOptions.ResponseTimeout,
                KeepAlive =
                {
                    Interval = clientOptions.KeepAliveInterval,
                    RaiseReceived = false,
                    PingMessage = WebSocketMessage.Text("{\"event\":\"ping\",\"data\":{}}"),
                    PongMessage = WebSocketMessage.Text("{\"event\":\"pong\",\"data\":{}}")
                }
            };

            // The callback sets the same keep-alive interval and the proxy on the underlying
            // socket options.
            return new WebSocketClient(clientSettings, ws =>
            {
                ws.Options.KeepAliveInterval = clientOptions.KeepAliveInterval;
                ws.Options.Proxy = clientOptions.Proxy;
            }, loggerFactory);
        }

        private async Task Run(Func<CancellationToken, Task> action, CancellationToken cancellationToken = default)
        {
            // Disposes its linked source after the action finishes, whichever way it ends.
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, TerminationToken);

            var token = cts.Token;

            try
            {
                await action(token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // If the caller's token fired, the exception is rethrown tied to it; if
                // termination fired, the action's own exception propagates unchanged.
                cancellationToken.ThrowIfCancellationRequested();
                throw;
            }
        }

        /// <summary>
        /// Same cancellation handling as the non-generic Run, returning the action's result.
        /// </summary>
        private async Task<T> Run<T>(Func<CancellationToken, Task<T>> action, CancellationToken cancellationToken = default)
        {
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, TerminationToken);

            var token = cts.Token;

            try
            {
                return await action(token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                cancellationToken.ThrowIfCancellationRequested();
                throw;
            }
        }

        /// <summary>
        /// Maps the header's event name to a response type by exact, case-sensitive match; any
        /// other name throws NotSupportedException.
        /// </summary>
        private static Type GetResponseMessageType(string responseMessageEventName)
        {
            return responseMessageEventName switch
            {
                "authenticated" => typeof(Messages.Response.AuthenticatedResponseMessage),
                "authenticationFailed" => typeof(Messages.Response.AuthenticationFailedResponseMessage),
                "subdomainTaken" => typeof(Messages.Response.SubdomainTakenResponseMessage),
                "setMaximumConnectionLength" => typeof(Messages.Response.SetMaximumConnectionLengthResponseMessage),
                "createProxy" => typeof(Messages.Response.CreateProxyResponseMessage),
                "info" => typeof(Messages.Response.InfoResponseMessage),
                "warning" => typeof(Messages.Response.WarningResponseMessage),
                "error" => typeof(Messages.Response.ErrorResponseMessage),
                "pong" => typeof(Messages.Response.PongResponseMessage),
                "subdomainGeneratorError" => typeof(Messages.Response.SubdomainGeneratorErrorResponseMessage),
                _ => throw new NotSupportedException($"Unsupported event message '{responseMessageEventName}' received.")
            };
        }

        private void ThrowIfDisposed()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        private static string PrepareSharedUrl(Uri sharedUri)
        {
            if (!sharedUri.IsAbsoluteUri)
            {
                throw new ArgumentException("URI is not absolute.", nameof(sharedUri));
            }

            // Try to parse host from invalid URI (e.g: "http://localhost:123456") and modify it for backward compatibility
            if (sharedUri.Host.Length == 0)
            {
                // Tried as "http://blahblah:123456/"
                if (!HttpHelper.TryParseHttpHost(sharedUri.OriginalString, out var uri))
                {
                    throw new FormatException("Invalid URI format.");
                }

                sharedUri = uri;
            }

            // Port is the explicit port or the scheme's default, so the result always has
            // host:port form.
            return $"{sharedUri.Host}:{sharedUri.Port}";
        }
    }
}
