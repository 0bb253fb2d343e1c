/*
 * Enumerates the lifecycle stages of a client connection, from connecting to disconnected.
 */
namespace CyroRex.Portos.Notifications.Client
{
    public enum ConnectionState
    {
        Connecting = 0,
        Connected = 1,
        Reconnecting = 2,
        Disconnecting = 3,
        Disconnected = 4
    }
}
