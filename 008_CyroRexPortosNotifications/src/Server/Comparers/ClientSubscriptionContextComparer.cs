/*
 * Treats two subscription contexts as equal when their subscribers compare equal with == and they
 * hold the same subscription instance, and builds a matching multiply-and-xor hash from both
 * parts.
 */
#nullable disable

using System.Collections.Generic;

namespace CyroRex.Portos.Notifications.Server.Comparers
{
    internal sealed class ClientSubscriptionContextComparer : IEqualityComparer<SubscriptionContext>
    {
        /// <inheritdoc cref="IEqualityComparer{T}.Equals(T, T)" />
        public bool Equals(SubscriptionContext x, SubscriptionContext y)
        {
            // both null
            if (x == null && y == null)
            {
                return true;
            }

            // one of the arguments is null
            if (x == null || y == null)
            {
                return false;
            }

            // same reference
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            // The subscription must be the identical object, not merely an equal one.
            return x.Subscriber == y.Subscriber && ReferenceEquals (x.Subscription, y.Subscription);
        }

        private const int P = 16777619;

        /// <inheritdoc cref="IEqualityComparer{T}.GetHashCode(T)" />
        public int GetHashCode(SubscriptionContext obj)
        {
            int hash = unchecked((int)2166136261 * P);

            // If obj or its subscriber is null, the xor yields null and GetValueOrDefault gives 0,
            // so the hash restarts at 0 instead of the seed.
            hash = unchecked((hash ^ obj?.Subscriber?.GetHashCode()).GetValueOrDefault() * P); // hashing by user string representation
            hash = (hash ^ obj?.Subscription?.GetHashCode()).GetValueOrDefault(); // hashing by subscribe# memory address

            return hash;
        }
    }
}
