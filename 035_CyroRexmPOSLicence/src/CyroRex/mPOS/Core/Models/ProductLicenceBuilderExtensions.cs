/*
 * Marks a licence being built as expired by setting both its activation and expiration dates to
 * DateTime.MinValue, then returns the same builder so calls can be chained.
 */
using CyroRex.mPOS.Core;
using CyroRex.mPOS.Core.Models;
using System;

namespace CyroRex.mPOS.Core.Models
{
    public static class ProductLicenceBuilderExtensions
    {
        public static ProductLicenceBuilder SetExpired(this ProductLicenceBuilder self)
        {
            self.SetActivationDate(DateTime.MinValue);
            self.SetExpirationDate(DateTime.MinValue);

            return self;
        }
    }
}
