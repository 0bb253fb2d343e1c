/*
 * Treats two register tokens as equal when their original request contexts carry the same origin
 * UUID, which lets a queue reject a second token from the same origin.
 */
using WellaLio.Core.Data;
using System.Collections.Generic;

namespace WellaLio.Application.Domain.Comparers
{
    internal sealed class RegisterTokenQueueEqualityComparer : IEqualityComparer<RegisterToken>
    {
        public static RegisterTokenQueueEqualityComparer Instance { get; } = new RegisterTokenQueueEqualityComparer();

        public RegisterTokenQueueEqualityComparer() { }

        public bool Equals(RegisterToken x, RegisterToken y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x is null || y is null)
                return false;

            // Only the origin UUID is compared, so two distinct token objects from one origin
            // count as the same item.
            return x.OriginalRequestContext.OriginUUID == y.OriginalRequestContext.OriginUUID;
        }
        public int GetHashCode(RegisterToken token)
        {
            if (token is null)
                return 0;

            // The hash comes from the same UUID that Equals compares, so equal tokens always hash
            // alike.
            return token.OriginalRequestContext.OriginUUID.GetHashCode();
        }
    }
}
