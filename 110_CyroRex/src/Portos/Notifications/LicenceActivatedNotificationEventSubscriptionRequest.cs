/*
 * Describes a subscription request for the licence-activated notification event by passing its
 * fixed event key to the base class.
 */
namespace CyroRex.Portos.Notifications
{
    public sealed class LicenceActivatedNotificationEventSubscriptionRequest : NotificationEventSubscriptionRequest
    {
        /// <summary>
        /// Shared reusable instance, though the public constructor still allows other instances.
        /// </summary>
        public static LicenceActivatedNotificationEventSubscriptionRequest Instance { get; } = new LicenceActivatedNotificationEventSubscriptionRequest();

        public LicenceActivatedNotificationEventSubscriptionRequest()
            : base("portos.licence.activated")
        {
        }
    }
}
