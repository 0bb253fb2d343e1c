/*
 * Pairs a stored handler delegate with a method that invokes it for a notification.
 */
namespace CyroRex.Portos.Notifications.Client
{
    using System;

    public interface INotificationHandlerInvoker
    {
        Delegate Handler { get; }

        void Invoke(Notification notification);
    }
}
