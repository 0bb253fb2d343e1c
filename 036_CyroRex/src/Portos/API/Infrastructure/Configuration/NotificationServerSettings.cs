namespace CyroRex.Portos.API.Infrastructure.Configuration
{
    /// <summary>
    ///     Notification server settings.
    /// </summary>
    public sealed class NotificationServerSettings
    {
        #region Public Properties

        /// <summary>
        ///     Gets or sets server and client must communicate or else the connection is considered dead.
        ///     Default: <c>110</c> seconds.
        /// </summary>
        /// <remarks>
        ///     Server and client send keep alive messages. The client and server sends a keep alive message to each
        ///     other when nothing has been sent for half of this interval. This means that if nothing is sent in
        ///     this interval the server will disconnect after this interval.
        /// </remarks>
        public int ClientTimeoutIntervalSeconds { get; set; } = 110;

        /// <summary>
        ///     Gets or sets how long after the client or server attempts a SignalR handshake before timing out.
        ///     Default: <c>15</c> seconds.
        /// </summary>
        public int HandshakeTimeoutSeconds { get; set; } = 15;

        /// <summary>
        ///     Gets or sets a value indicating whether to allow the server to send detailed exception messages to the client.
        /// </summary>
        public bool? EnableDetailedErrors { get; set; }

        #endregion
    }
}
