/*
 * Identifies who sent a notification: a connection ID, a user identity, both, or neither. A sender
 * with neither is the system sender, and the shared System instance is that case. Equality
 * compares connection IDs ordinally and users with the == operator. The hash combines the same two
 * values.
 */
using CyroRex.Portos.Core.Models.Security;
using System;

namespace CyroRex.Portos.Notifications
{
    public sealed class NotificationSender
    {
        public NotificationSender() : this(null, null)
        {
        }

        public NotificationSender(string connectionId) : this(connectionId, null)
        {
        }

        public NotificationSender(UserIdentity user) : this(null, user)
        {
        }

        public NotificationSender(string connectionId, UserIdentity user)
        {
            // Null means no connection. An empty string is rejected so that it cannot stand in for
            // a missing connection.
            if(connectionId == string.Empty) throw new ArgumentException("Connection ID can not be empty.", nameof(connectionId));

            ConnectionId = connectionId;
            User = user;
        }

        public string ConnectionId { get; }

        public UserIdentity User { get; }

        /// <summary>
        /// True only when both parts are absent. For example, a sender built with only a connection
        /// ID is not the system sender.
        /// </summary>
        public bool IsSystem => ConnectionId is null && User == null;

        public override int GetHashCode() => HashCode.Combine(ConnectionId, User);

        public override bool Equals(object other) => other is NotificationSender s && Equals(this, s);

        public bool Equals(NotificationSender other) => Equals(this, other);

        public static bool Equals(NotificationSender first, NotificationSender second)
        {
            if(ReferenceEquals(first, second)) return true;
            if(first is null || second is null) return false;

            return string.Equals(first.ConnectionId, second.ConnectionId, StringComparison.Ordinal) && first.User == second.User;
        }

        public static bool operator ==(NotificationSender first, NotificationSender second) => Equals(first, second);

        public static bool operator !=(NotificationSender first, NotificationSender second) => !(first == second);

        /// <summary>
        /// The user is required and is converted into a UserIdentity. The connection ID may be
        /// null, but an empty one still fails in the constructor.
        /// </summary>
        public static NotificationSender Create(string connectionId, PortosIdentity user)
        {
            if(user is null) throw new ArgumentNullException(nameof(user));

            var userIdentity = UserIdentity.Create((IPortosIdentity)user);
            return new NotificationSender(connectionId, userIdentity);
        }

        /// <summary>
        /// Built with no connection and no user, so IsSystem is true. It also equals any other
        /// sender created the same way.
        /// </summary>
        public static NotificationSender System { get; } = new NotificationSender();
    }
}
