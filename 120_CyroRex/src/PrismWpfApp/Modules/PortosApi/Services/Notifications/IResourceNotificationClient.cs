/*
 * Contract for a client that reports its connection state and delivers typed resource-change
 * notifications to handlers registered with a request filter.
 */
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Notifications;
using CyroRex.Portos.Notifications.Client;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications;

internal interface IResourceNotificationClient
{
	ConnectionState ConnectionState { get; }

	/// <summary>
	/// Only Connected counts; every other state reads as false.
	/// </summary>
	bool IsConnected => ConnectionState == ConnectionState.Connected;

	event EventHandler<ConnectionState>? ConnectionStateChanged;

	IDisposable Subscribe<TModel>(ResourceChangedNotificationEventSubscriptionRequest request, Action<ResourceChangedNotification<TModel>> handler)
		where TModel : class, IResource;
}
