/*
 * Root options for the notification server, grouping connection and serialization settings. Both
 * groups are created in the constructor and have no setters, so configuration code edits them in
 * place.
 */
using Microsoft.AspNetCore.SignalR;
using CyroRex.Portos.Notifications.Server;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.Server
{
    public sealed class NotificationServerOptions
    {
        public NotificationServerOptions()
        {
            this.Connection = new NotificationServerConnectionOptions();
            this.Serialization = new NotificationServerSerializationOptions();
        }

        public NotificationServerConnectionOptions Connection { get; }

        public NotificationServerSerializationOptions Serialization { get; }
    }
}
