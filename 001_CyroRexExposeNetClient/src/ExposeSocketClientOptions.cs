using System.Diagnostics.CodeAnalysis;
using System.Net;
using CommunityToolkit.Diagnostics;
using CyroRex.WebSockets;

namespace CyroRex.Expose.Net.Client
{
    public sealed class ExposeSocketClientOptions
    {
        public static readonly bool DefaultReconnect = true;
        
        /// <summary>
        /// This policy is returned whenever none was set or null was assigned.
        /// </summary>
        public static readonly IRetryPolicy DefaultRetryPolicy =
            RetryPolicy.Infinite(TimeSpan.FromSeconds(5));

        public static readonly TimeSpan DefaultKeepAliveInterval = TimeSpan.FromSeconds(30);
        public static readonly TimeSpan DefaultResponseTimeout = TimeSpan.FromSeconds(5);

        private IRetryPolicy? _reconnectPolicy;
        private IDictionary<string, string> _headers = new Dictionary<string, string>();
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ExposeSocketClientOptions"/> class with the specified URL,
        /// using default options for WebSocket headers and proxy.
        /// </summary>
        /// <param name="url">The <see cref="Uri"/> to WebSocket server.</param>
        /// <param name="headers">Extra HTTP headers to send to WebSocket server with connection request.</param>
        public ExposeSocketClientOptions(Uri url, IDictionary<string, string>? headers = null)
        {
            Guard.IsNotNull(url, nameof(url));

            Url = url;

            // A supplied dictionary is kept by reference. Changes made to it before the client is
            // created are therefore included.
            if (headers is not null)
            {
                _headers = headers;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Uri"/> to WebSocket server.
        /// </summary>
        public Uri Url { get; set; }

        /// <summary>
        /// Gets or sets a value indicating, if the connection should be automatically reestablished in case of any
        /// network issues.
        /// </summary>
        public bool Reconnect { get; set; } = DefaultReconnect;

        /// <summary>
        /// Gets or sets the <see cref="IRetryPolicy"/> that controls how the reconnect is timed in case of any network
        /// issues.
        /// </summary>
        [AllowNull]
        public IRetryPolicy ReconnectPolicy
        {
            // This getter never returns null, because null falls back to DefaultRetryPolicy.
            get => _reconnectPolicy ?? DefaultRetryPolicy;
            set => _reconnectPolicy = value;
        }

        /// <summary>
        /// Gets or sets the period of inactivity before the WebSocket connection sends a PING message.
        /// </summary>
        /// <value>
        /// A zero or negative to disable this behavior. Default is 30 seconds.
        /// WebSocket protocol can send artificial protocol-specific traffic called PING messages to make sure that the
        /// connection is not closed by any network agent (like an intermittent Proxy Server) because of inactivity.
        /// </value>
        /// <remarks>
        /// PING messages are required in some cases to discover and close connections that were silently dropped
        /// without proper connection closure. Those are TCP connections that closed without sending any FIN or RST
        /// packets. It is known that this happens in WiFi networks (for example with some shopping mall or hotel
        /// WiFi providers), that the intermittent Proxy Servers are known to silently drop connections.
        /// </remarks>
        public TimeSpan KeepAliveInterval { get; set; } = DefaultKeepAliveInterval;

        /// <summary>
        /// Gets or sets the <see cref="IWebProxy"/> that controls how the connection should use proxy server.
        /// A value <c>null</c> means to use the default system proxy configuration if set. Default value is
        /// <c>null</c>.
        /// </summary>
        public IWebProxy? Proxy { get; set; }
        
        /// <summary>
        /// The response timeout is passed unchanged to the socket client's options.
        /// </summary>
        public TimeSpan ResponseTimeout { get; set; } = DefaultResponseTimeout;

        /// <summary>
        /// These converters are added after the built-in deferred-object converter. Null means
        /// none.
        /// </summary>
        public Newtonsoft.Json.JsonConverter[]? Converters { get; set; }
        
        internal IDictionary<string, string> DefaultHeaders
        {
            get => _headers;
            // Null is rejected, so the header copy in the client never sees a null dictionary.
            set => _headers = value ?? throw new ArgumentNullException(nameof(value));
        }
    }
}
