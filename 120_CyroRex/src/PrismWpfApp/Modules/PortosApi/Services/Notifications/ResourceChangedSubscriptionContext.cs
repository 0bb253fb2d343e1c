/*
 * Keeps the handlers registered for resource-change notifications. Each context pairs a request
 * filter with a typed handler. When a notification matches, the context converts it to its model
 * type and calls the handler. The collection holds contexts of mixed model types behind the
 * non-generic interface and offers each notification to all of them under one lock.
 */
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Notifications;
using CyroRex.Portos.Notifications.Client;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications;

[SuppressMessage("Performance", "CA1866:Use char overload for single character strings", Justification = "<Pending>")]
internal sealed class ResourceChangedSubscriptionContext<TModel> : IResourceChangedSubscriptionContext, IDisposable
	where TModel : class, IResource
{
	readonly ResourceChangedNotificationEventSubscriptionRequest subscriptionRequest;
	readonly Action<ResourceChangedNotification<TModel>> handler;
	/// <summary>
	/// Optional callback that Unsubscribe and Dispose both raise, with this context as sender. When
	/// it is null, unsubscribing does nothing.
	/// </summary>
	readonly EventHandler? unsubscribeHandler;

	public ResourceChangedSubscriptionContext(
		ResourceChangedNotificationEventSubscriptionRequest subscriptionRequest,
		Action<ResourceChangedNotification<TModel>> handler,
		EventHandler? unsubscribeHandler)
	{
		this.subscriptionRequest = subscriptionRequest ?? throw new ArgumentNullException(nameof(subscriptionRequest));
		this.handler = handler ?? throw new ArgumentNullException(nameof(handler));
		this.unsubscribeHandler = unsubscribeHandler;
	}

	/// <summary>
	/// Returns false without converting when the filter rejects the notification. The typed
	/// conversion and the handler run only on a match, and an exception from either propagates to
	/// the caller.
	/// </summary>
	public bool TryInvokeIfMatches(ResourceChangedNotification notification)
	{
		if (!subscriptionRequest.Matches(notification))
		{
			return false;
		}

		var typedNotification = notification.ToResourceChangedNotification<TModel>();
		handler.Invoke(typedNotification);

		return true;
	}

	public void Unsubscribe() => unsubscribeHandler?.Invoke(this, EventArgs.Empty);
	public void Dispose() => Unsubscribe();
}

internal sealed class ResourceChangedSubscriptionContextCollection
{
	/// <summary>
	/// Guards data for Add, Remove and Invoke, which may be called from different threads.
	/// </summary>
	private readonly object dataLocker = new();
	private readonly List<IResourceChangedSubscriptionContext> data = new();

	public void Add<TModel>(ResourceChangedSubscriptionContext<TModel> subscriptionContext)
		where TModel : class, IResource
	{
		lock (dataLocker)
		{
			data.Add(subscriptionContext);
		}
	}

	public void Remove(IResourceChangedSubscriptionContext subscriptionContext)
	{
		lock (dataLocker)
		{
			data.Remove(subscriptionContext);
		}
	}

	public void Invoke(ResourceChangedNotification resourceChangedNotification)
	{
		lock (dataLocker)
		{
			// Handlers run while the lock is held, so a handler that removes its own subscription
			// on another thread waits until the loop ends; one that removes it on the same thread
			// changes the list but not the copy that the loop enumerates.
			foreach (var sub in data.ToArray())
			{
				// The return value is ignored, so every matching subscription receives the
				// notification. An exception from one handler ends the loop for the rest.
				sub.TryInvokeIfMatches(resourceChangedNotification);
			}
		}
	}
}
