/*
 * Timeouts in seconds and an optional detailed-errors switch for the notification server; null
 * leaves that switch unset.
 */
namespace CyroRex.Portos.API.Configuration
{
    public sealed class NotificationServerSettings
    {
        public int ClientTimeoutIntervalSeconds { get; set; } = 110;
        public int HandshakeTimeoutSeconds { get; set; } = 15;
        public bool? EnableDetailedErrors { get; set; }
    }
}
