using AutoMapper;
using CyroRex.Portos.Notifications;
using CyroRex.Portos.Notifications.Client.Transports;

namespace CyroRex.Portos.ApiClient;

internal static class SignalrNotificationTransportBuilderExtensions
{
    /// <summary>
    /// The resources of the Portos core, customers mapped through the given mapper.
    /// </summary>
    public static SignalrNotificationTransportBuilder AddDefaultResourceTypeMappings(this SignalrNotificationTransportBuilder self, IMapper mapper)
    {
        self.ResourceTypeMappings.AddDefault(mapper);
        return self;
    }
}
