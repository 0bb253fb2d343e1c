/*
 * Copies the connection settings from the notification server options onto the SignalR hub options
 * for MainHub. As an IConfigureOptions implementation, the options system calls Configure when it
 * builds those hub options.
 */
using System;

using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Options;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.Server
{
    /// <summary>
    /// Configures the <see cref="MainHub"/> options.
    /// </summary>
    public class ConfigureMainHubOptions : IConfigureOptions<HubOptions<MainHub>>
    {
        private readonly IOptions<NotificationServerOptions> notificationServerOptions;

        public ConfigureMainHubOptions(IOptions<NotificationServerOptions> notificationServerOptions)
        {
            this.notificationServerOptions = notificationServerOptions ?? throw new ArgumentNullException(nameof(notificationServerOptions));
        }

        /// <inheritdoc/>
        public void Configure(HubOptions<MainHub> options)
        {
            // Values pass through unchanged, so whatever the Connection section holds becomes the
            // hub's error detail, client timeout, keep-alive and handshake timeout.
            if (options == null) throw new ArgumentNullException(nameof(options));

            options.EnableDetailedErrors = notificationServerOptions.Value.Connection.EnableDetailedErrors;
            options.ClientTimeoutInterval = notificationServerOptions.Value.Connection.ClientTimeoutInterval;
            options.KeepAliveInterval = notificationServerOptions.Value.Connection.KeepAliveInterval;
            options.HandshakeTimeout = notificationServerOptions.Value.Connection.HandshakeTimeout;
        }
    }
}
