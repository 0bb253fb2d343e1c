/*
 * Subscription request whose event name is fixed by its constructor, with a shared Instance for
 * callers that need no separate object.
 */
namespace CyroRex.Portos.Notifications
{
    public sealed class LicenseActivatedNotificationEventSubscriptionRequest : NotificationEventSubscriptionRequest
    {
        public LicenseActivatedNotificationEventSubscriptionRequest() 
            : base("portos.licence.activated")
        {
        }

        public static LicenseActivatedNotificationEventSubscriptionRequest Instance { get; } = new LicenseActivatedNotificationEventSubscriptionRequest();
    }
}
