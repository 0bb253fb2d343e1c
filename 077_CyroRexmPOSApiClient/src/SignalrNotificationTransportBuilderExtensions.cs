using CyroRex.Portos.Notifications.AspNetCoreSignalR.Server;
using CyroRex.Portos.Notifications.Client.Transports;

namespace CyroRex.mPOS.ApiClient
{
    internal static class SignalrNotificationTransportBuilderExtensions
    {
        /// <summary>
        /// The resources of the mPOS core, as the server maps them.
        /// </summary>
        public static SignalrNotificationTransportBuilder AddDefaultResourceTypeMappings(this SignalrNotificationTransportBuilder self)
        {
            self.ResourceTypeMappings.AddDefault();
            return self;
        }
    }
}
