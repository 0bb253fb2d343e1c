/*
 * Checks a product licence against a point in time and reports an expired licence as a
 * LicenceExpiredException carrying its certificate id. Callers can use the current UTC time or
 * pass their own moment.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Licence.Exceptions;
using System;

namespace CyroRex.mPOS.Core.Models
{
    public static class ProductLicenceExtensions
    {
        public static void EnsureValid(this ProductLicence self)
        {
            // UTC is the default reference time, so callers that want local time must use the
            // overload.
            EnsureValid(self, DateTime.UtcNow);
        }

        public static void EnsureValid(this ProductLicence self, DateTime now)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            // Expiry is judged only by the licence's own IsExpired for the given moment.
            if (self.IsExpired(now))
            {
                throw new LicenceExpiredException(self.CertificateId);
            }
        }
    }
}
