/*
 * Two invokers: the non-generic one passes notifications to its handler unchanged, while the
 * generic one first builds a Notification<TPayload> through Notification<TPayload>.Create.
 */
namespace CyroRex.Portos.Notifications.Client;

internal sealed class NotificationHandlerInvoker : NotificationHandlerInvokerBase
{
    public Action<Notification> Handler { get; }

    public NotificationHandlerInvoker(Action<Notification> handler) 
        : base(handler)
    {
        this.Handler = handler;
    }

    public override void Invoke(Notification notification)
    {
        this.Handler.Invoke(notification);
    }
}

internal class NotificationHandlerInvoker<TPayload> : NotificationHandlerInvokerBase
{
    public Action<Notification<TPayload>> Handler { get; }

    public NotificationHandlerInvoker(Action<Notification<TPayload>> handler) 
        : base(handler)
    {
        this.Handler = handler;
    }

    public override void Invoke(Notification notification)
    {
        // Create runs on every delivery, once for each matching subscription.
        var typedNotification = Notification<TPayload>.Create(notification);

        this.Handler.Invoke(typedNotification);
    }
}
