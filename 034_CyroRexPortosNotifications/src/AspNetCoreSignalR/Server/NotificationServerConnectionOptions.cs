/*
 * Connection settings that ConfigureHubOptions copies onto SignalR's HubOptions; a null interval
 * is passed on as null.
 */
using System;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.Server
{
    public sealed class NotificationServerConnectionOptions
    {
        public bool EnableDetailedErrors { get; set; }

        public TimeSpan? HandshakeTimeout { get; set; }

        public TimeSpan? KeepAliveInterval { get; set; }

        public TimeSpan? ClientTimeoutInterval { get; set; }
    }
}
