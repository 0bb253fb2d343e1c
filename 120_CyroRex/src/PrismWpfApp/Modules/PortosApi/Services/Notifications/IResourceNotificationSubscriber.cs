namespace CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications;

/// <summary>
/// Starts and stops receiving the server's resource change notifications.
/// </summary>
internal interface IResourceNotificationSubscriber
{
	Task SubscribeAsync(CancellationToken cancellationToken);

	Task UnsubscribeAsync(CancellationToken cancellationToken);
}
