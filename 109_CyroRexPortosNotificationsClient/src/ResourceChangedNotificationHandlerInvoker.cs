/*
 * Invokers for resource-changed handlers. Both cast the incoming notification to
 * ResourceChangedNotification, which holds only if the converter ran first, and the generic one
 * narrows it further to resource type T through ToResourceChangedNotification.
 */
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Notifications.Client;

internal sealed class ResourceChangedNotificationHandlerInvoker<T> : NotificationHandlerInvokerBase
    where T : class, IResource
{
    public Action<ResourceChangedNotification<T>> Handler { get; }

    public ResourceChangedNotificationHandlerInvoker(Action<ResourceChangedNotification<T>> handler)
        : base(handler)
    {
        this.Handler = handler;
    }

    public override void Invoke(Notification notification)
    {
        // The cast throws InvalidCastException if the notification was not converted, for example
        // when the client's provider lacks the resource-changed converter.
        var typedNotification = ((ResourceChangedNotification)notification).ToResourceChangedNotification<T>();

        this.Handler.Invoke(typedNotification);
    }
}

internal sealed class ResourceChangedNotificationHandlerInvoker : NotificationHandlerInvokerBase
{
    public Action<ResourceChangedNotification> Handler { get; }

    public ResourceChangedNotificationHandlerInvoker(Action<ResourceChangedNotification> handler)
        : base(handler)
    {
        this.Handler = handler;
    }

    public override void Invoke(Notification notification)
    {
        var resourceChangedNotification = (ResourceChangedNotification)notification;

        this.Handler.Invoke(resourceChangedNotification);
    }
}
