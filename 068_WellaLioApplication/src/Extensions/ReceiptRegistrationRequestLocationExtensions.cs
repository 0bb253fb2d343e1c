/*
 * Builds a CashRegisterLocation from a location registration request, copying its cash register
 * code and location.
 */
using System;
using WellaLio.Core.Data;

namespace WellaLio.Application.Extensions
{
    internal static class ReceiptRegistrationRequestLocationExtensions
    {
        public static CashRegisterLocation CreateLocation(this LocationRegistrationRequestLocation self)
        {
            // A null request throws at once instead of failing on member access.
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            return new CashRegisterLocation(self.CashRegisterCode, self.Location);
        }
    }
}
