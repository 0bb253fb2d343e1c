/*
 * Pairs a subscription request with the invoker that serves it and gives the pair value equality:
 * two subscriptions match when their requests are equal and their invokers' handlers compare equal
 * with ==.
 */
namespace CyroRex.Portos.Notifications.Client {
    internal sealed class NotificationEventSubscription {
        public NotificationEventSubscription(NotificationEventSubscriptionRequestBase request, INotificationHandlerInvoker invoker) {
            // Both parts are required, since Equals and GetHashCode dereference them without null
            // checks.
            Request = request ?? throw new System.ArgumentNullException(nameof(request));
            Invoker = invoker ?? throw new System.ArgumentNullException(nameof(invoker));
        }

        public NotificationEventSubscriptionRequestBase Request { get; }
        public INotificationHandlerInvoker Invoker { get; }

        public override bool Equals(object obj) {
            return Equals(obj as NotificationEventSubscription);
        }

        public bool Equals(NotificationEventSubscription other) {
            return Equals(this, other);
        }

        public static bool Equals(NotificationEventSubscription first, NotificationEventSubscription second) {
            // The same reference, or both null, counts as equal before any member is read.
            if (first == second)
                return true;

            if (first == null || second == null)
                return false;

            return first.Request.Equals(second.Request) && first.Invoker.Handler == second.Invoker.Handler;
        }

        public override int GetHashCode() {
            // Mixes the same two parts that Equals compares, so equal subscriptions always hash
            // alike.
            return (unchecked(-2128831035 * 16777619) ^ Request.GetHashCode()) * 16777619 ^ Invoker.Handler.GetHashCode();
        }
    }
}
