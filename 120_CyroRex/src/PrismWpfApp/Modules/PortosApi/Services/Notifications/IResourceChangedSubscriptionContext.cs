using CyroRex.Portos.Notifications.Client;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications;

/// <summary>
/// One subscriber's interest in resource change notifications, whatever its model type.
/// </summary>
internal interface IResourceChangedSubscriptionContext
{
	/// <summary>
	/// Hands the notification to the subscriber when it matches the subscription.
	/// </summary>
	bool TryInvokeIfMatches(ResourceChangedNotification notification);

	void Unsubscribe();
}
