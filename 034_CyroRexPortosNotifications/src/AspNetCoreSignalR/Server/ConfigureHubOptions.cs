/*
 * Copies the connection settings from NotificationServerOptions onto SignalR's global HubOptions
 * when the options system builds them. Timeouts and detailed errors are therefore set through the
 * notification configuration.
 */
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Options;
using CyroRex.Portos.Notifications.AspNetCoreSignalR.Server;
using System;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.Server
{
    public class ConfigureHubOptions : IConfigureOptions<HubOptions>
    {
        private readonly IOptions<NotificationServerOptions> connectionOptions;

        public ConfigureHubOptions(IOptions<NotificationServerOptions> notificationServerOptions)
        {
            this.connectionOptions = notificationServerOptions ?? throw new ArgumentNullException(nameof(notificationServerOptions));
        }

        public void Configure(HubOptions options)
        {
            options.EnableDetailedErrors = this.connectionOptions.Value.Connection.EnableDetailedErrors;
            // The three intervals are nullable TimeSpans assigned as they stand, so a null in
            // Connection is passed on as null.
            options.ClientTimeoutInterval = this.connectionOptions.Value.Connection.ClientTimeoutInterval;
            options.KeepAliveInterval = this.connectionOptions.Value.Connection.KeepAliveInterval;
            options.HandshakeTimeout = this.connectionOptions.Value.Connection.HandshakeTimeout;
        }
    }
}
