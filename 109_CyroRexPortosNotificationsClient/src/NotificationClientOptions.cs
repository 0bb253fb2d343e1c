namespace CyroRex.Portos.Notifications.Client;

/// <summary>
/// Every property left null falls back to the client's defaults, except Transport, which is
/// required.
/// </summary>
public sealed class NotificationClientOptions
{
    /// <summary>
    /// Transport to use the client for sending and receiving messages.
    /// </summary>
    public INotificationClientTransport? Transport { get; set; }

    /// <summary>
    /// Notification converter provider.
    /// Default: <see cref="NotificationConverterProvider.Default"/>
    /// <para>Use <see cref="NotificationConverterProvider()"/> as an empty provider.</para>
    /// </summary>
    public INotificationConverterProvider? NotificationConverterProvider { get; set; }

    /// <summary>
    /// Amount of time between reconnect attempts. Defaults to 10 ms.
    /// </summary>
    public TimeSpan? ReconnectInterval { get; set; }

    /// <summary>
    /// Number of reconnect attempts. Defaults to 3.
    /// </summary>
    public int? ReconnectAttempts { get; set; }
}
