using CommunityToolkit.Diagnostics;
using System;

namespace CyroRex.WebSockets
{
    /// <summary>
    /// Ping/pong options.
    /// </summary>
    public sealed class WebSocketClientKeepAliveOptions
    {
        /// <summary>
        /// The default WebSocket ping message.
        /// </summary>
        public static readonly WebSocketMessage DefaultWebSocketPingMessage =
            WebSocketMessage.DefaultPing;

        /// <summary>
        /// The default WebSocket pong message.
        /// </summary>
        public static readonly WebSocketMessage DefaultWebSocketPongMessage =
            WebSocketMessage.DefaultPong;

        /// <summary>
        /// A null interval is the default, so nothing in these options turns on a ping interval
        /// unless one is set.
        /// </summary>
        public static readonly TimeSpan? DefaultPingInterval = default;

        private WebSocketMessage _pingMessage = DefaultWebSocketPingMessage;
        private WebSocketMessage _pongMessage = DefaultWebSocketPongMessage;
        private TimeSpan? _pingInterval = DefaultPingInterval;

        /// <summary>
        /// Gets or sets whether the ping/pong messages should also be raised with the <see cref="IWebSocketClient.Received"/> event handler.
        /// The default value is <see langword="true"/>.
        /// </summary>
        public bool RaiseReceived { get; set; } = true;

        /// <summary>
        /// Gets or sets the ping interval.
        /// <para>
        /// If value is <see cref="TimeSpan.Zero"/>, or negative, an <see cref="ArgumentOutOfRangeException"/> is thrown.
        /// </para>
        /// </summary>
        public TimeSpan? Interval
        {
            get => _pingInterval;
            set
            {
                // Null is allowed and clears the interval. Zero or a negative span is rejected, so
                // any interval that is set is strictly positive.
                if (value.HasValue && value.Value <= TimeSpan.Zero)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), value, "Value must be greater than zero.");
                }

                _pingInterval = value;
            }
        }

        /// <summary>
        /// Gets or sets the ping message.
        /// </summary>
        public WebSocketMessage PingMessage
        {
            get => _pingMessage;
            set
            {
                // Null is rejected, so readers of PingMessage never need a null check.
                Guard.IsNotNull(value, nameof(value));
                _pingMessage = value;
            }
        }

        /// <summary>
        /// Gets or sets the pong message.
        /// </summary>
        public WebSocketMessage PongMessage
        {
            get => _pongMessage;
            set
            {
                // Null is rejected here too, for the same reason as PingMessage.
                Guard.IsNotNull(value, nameof(value));
                _pongMessage = value;
            }
        }
    }
}
