using CyroRex.mPOS.Core.Models.Security;
using System;

namespace CyroRex.Portos.Notifications
{
    /// <summary>
    /// Identifies subscriber 
    /// </summary>
    public sealed class SubscriptionContextSubscriber
    {
        /// <summary>
        /// A subscriber needs at least a connection ID or a user; one of the two may be null, and
        /// when both are missing construction fails with ArgumentException.
        /// </summary>
        public SubscriptionContextSubscriber(string connectionId, UserIdentity user)
        {
            if (string.IsNullOrEmpty(connectionId) && user == null)
            {
                throw new ArgumentException("Either connection ID or user must be present.");
            }

            ConnectionId = connectionId;
            User = user;
        }

        /// <summary>
        /// Connection ID which uniquely identifies connection to the notification service.
        /// This is set to <code>null</code> is there is no client connected to notification service.
        /// </summary>
        public string ConnectionId { get; }

        /// <summary>
        /// Gets user associated with this subscription context or <value>null</value> if user does not exist
        /// (i.e. subscriber is not connected to notification service).
        /// </summary>
        public UserIdentity User { get; }

        public override int GetHashCode()
        {
            // Starts from the FNV offset basis times the FNV prime; a null ConnectionId or User
            // turns the partial hash null, so GetValueOrDefault makes it zero and drops what came
            // before it.
            var hashCode = unchecked((int)2166136261 * 16777619);
            hashCode = (hashCode ^ ConnectionId?.GetHashCode()).GetValueOrDefault() * 16777619;
            hashCode = (hashCode ^ User?.GetHashCode()).GetValueOrDefault();
            return hashCode;
        }

        /// <summary>
        /// Uses the value comparison in the static Equals below, consistent with GetHashCode.
        /// </summary>
        public override bool Equals(object obj) => Equals(this, obj as SubscriptionContextSubscriber);

        public bool Equals(SubscriptionContextSubscriber other) => Equals(this, other);

        /// <summary>
        /// Two subscribers are equal when ConnectionId matches ordinally (case-sensitive) and the
        /// User references compare equal through ==; two nulls count as equal.
        /// </summary>
        public static bool Equals(SubscriptionContextSubscriber first, SubscriptionContextSubscriber second)
        {
            if (ReferenceEquals(first, second))
            {
                return true;
            }

            if (first is null || second is null)
            {
                return false;
            }

            return string.Equals(first.ConnectionId, second.ConnectionId, StringComparison.Ordinal) &&
                    first.User == second.User;
        }

        public static bool operator ==(SubscriptionContextSubscriber first, SubscriptionContextSubscriber second) => Equals(first, second);

        public static bool operator !=(SubscriptionContextSubscriber first, SubscriptionContextSubscriber second) => !(first == second);
    }
}
