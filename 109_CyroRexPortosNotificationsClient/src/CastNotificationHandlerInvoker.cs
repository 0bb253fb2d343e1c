/*
 * Wraps a handler for one notification subclass and casts each incoming notification to that
 * subclass, so the notification must already have been converted to it.
 */
namespace CyroRex.Portos.Notifications.Client;

internal class CastNotificationHandlerInvoker<TNotification> : NotificationHandlerInvokerBase
    where TNotification : Notification
{
    private readonly Action<TNotification> handler;

    public CastNotificationHandlerInvoker(Action<TNotification> handler) 
        : base(handler)
    {
        this.handler = handler ?? throw new ArgumentNullException(nameof(handler));
    }

    public override void Invoke(Notification notification)
    {
        this.handler.Invoke((TNotification)notification);
    }
}
