/*
 * Decides whether two RegisterToken values stand for the same registration by comparing the
 * requests the tokens wrap, through one shared instance handed out by GetInstance. Equals and
 * GetHashCode both branch on the two request kinds, receipt and location. Both throw
 * NotSupportedException when a request fits neither kind, and Equals also throws when the two
 * requests are of different kinds.
 */
using System;
using System.Collections.Generic;
using WellaLio.Core.Data;

namespace Adapters
{
    internal sealed class RegisterTokenEqualityComparer : IEqualityComparer<RegisterToken>
    {
        /// <summary>
        /// One stateless comparer, shared by every caller of GetInstance.
        /// </summary>
        private static readonly RegisterTokenEqualityComparer instance = new RegisterTokenEqualityComparer();

        public static RegisterTokenEqualityComparer GetInstance()
        {
            return instance;
        }

        public bool Equals(RegisterToken x, RegisterToken y)
        {
            // This also covers two null arguments, so two null tokens are equal.
            if(ReferenceEquals(x, y))
            {
                return true;
            }

            // Tokens of different runtime types, or a null on one side, are unequal even if their
            // requests match.
            if(x != null && y != null && x.GetType() == y.GetType())
            {
                // Only the requests are compared, and no other token state takes part.
                if(x.OriginalRequest is ReceiptRegistrationRequest xr && y.OriginalRequest is ReceiptRegistrationRequest yr)
                {
                    return ReceiptRegistrationRequest.Equals(xr, yr);
                }

                if(x.OriginalRequest is LocationRegistrationRequest xl && y.OriginalRequest is LocationRegistrationRequest yl)
                {
                    return LocationRegistrationRequest.Equals(xl, yl);
                }

                // Reached when the requests are not both receipts or both locations, for example
                // one receipt and one location, or a null request. Such a pair throws rather than
                // returning false.
                throw new NotSupportedException();
            }

            return false;
        }

        /// <summary>
        /// Hashes token.OriginalRequest, the same request that Equals compares, so equal tokens
        /// hash alike.
        /// </summary>
        public int GetHashCode(RegisterToken token)
        {
            if(token == null)
            {
                return 0;
            }

            if(token.OriginalRequest is ReceiptRegistrationRequest receipt)
            {
                return Hash(receipt);
            }

            if(token.OriginalRequest is LocationRegistrationRequest location)
            {
                return Hash(location);
            }

            // A request of any other kind, including a null OriginalRequest, throws here.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns 0 for null, or else the request's own hash code, matching the request-level
        /// comparison in Equals.
        /// </summary>
        private int Hash(ReceiptRegistrationRequest c)
        {
            if(c == null)
            {
                return 0;
            }

            return c.GetHashCode();
        }

        private int Hash(LocationRegistrationRequest c)
        {
            if(c == null)
            {
                return 0;
            }

            return c.GetHashCode();
        }
    }

}
