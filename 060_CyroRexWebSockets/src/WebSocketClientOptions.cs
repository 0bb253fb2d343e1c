/*
 * Holds the settings for one client connection: a required server Uri plus buffer size, response
 * timeout, reconnect flag and policy, request headers and keep-alive options, each starting from
 * the public static defaults.
 */
using System;
using System.Collections.Generic;

namespace CyroRex.WebSockets
{
    /// <summary>
    /// WebSocket client options.
    /// </summary>
    public sealed class WebSocketClientOptions
    {
        public static readonly int DefaultBufferSize = 4096;
        public static readonly bool DefaultReconnect = true;

        /// <summary>
        /// The default <see cref="IWebSocketClient.ReconnectPolicy"/>.
        /// </summary>
        public static readonly IRetryPolicy DefaultReconnectPolicy = RetryPolicy.Infinite(TimeSpan.FromSeconds(5));

        /// <summary>
        /// The default request timeout.
        /// </summary>
        public static readonly TimeSpan DefaultResponseTimeout = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Each options instance gets its own empty header dictionary; the setter rejects null but
        /// stores the given dictionary itself rather than a copy.
        /// </summary>
        private IDictionary<string, string> _requestHeaders = new Dictionary<string, string>();
        private IRetryPolicy _reconnectPolicy = DefaultReconnectPolicy;

        public int BufferSize { get; set; } = DefaultBufferSize;

        public TimeSpan ResponseTimeout { get; set; } = DefaultResponseTimeout;

        public bool Reconnect { get; set; } = DefaultReconnect;

        /// <summary>
        /// Getter-only, so keep-alive is configured through the properties of this per-instance
        /// object.
        /// </summary>
        public WebSocketClientKeepAliveOptions KeepAlive { get; } = new WebSocketClientKeepAliveOptions();

        public WebSocketClientOptions(Uri uri)
        {
            Uri = uri ?? throw new ArgumentNullException(nameof(uri));
        }

        /// <summary>
        /// Gets the WebSocket server URI.
        /// </summary>
        public Uri Uri { get; }

        public IDictionary<string, string> DefaultRequestHeaders
        {
            get => _requestHeaders;
            set
            {
                CommunityToolkit.Diagnostics.Guard.IsNotNull(value, nameof(value));
                _requestHeaders = value;
            }
        }

        /// <summary>
        /// Reconnection policy.
        /// </summary>
        public IRetryPolicy ReconnectPolicy
        {
            get => _reconnectPolicy;
            // Null is rejected with ArgumentNullException; the default is one static instance
            // shared by every options object that keeps it.
            set => _reconnectPolicy = value ?? throw new ArgumentNullException(nameof(value));
        }
    }
}
