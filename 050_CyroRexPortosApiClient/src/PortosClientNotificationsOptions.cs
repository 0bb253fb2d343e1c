/*
 * Pairs a notifications on/off flag with transport settings that are created once per options
 * instance.
 */
using CyroRex.Portos.Notifications.Client;

namespace CyroRex.Portos.ApiClient;

public class PortosClientNotificationsOptions
{
    public bool Enabled { get; set; }

    public PortosClientNotificationsTransportOptions Transport { get; } = new();
}
