/*
 * Converts a location registration request into a CashRegisterLocation, copying its cash register
 * code and location; a null request throws ArgumentNullException instead of producing an empty
 * location.
 */
namespace WellaLio.Application.Extensions
{
    using System;
    using WellaLio.Core.Data;

    internal static class ReceiptRegistrationRequestLocationExtensions
    {
        public static CashRegisterLocation CreateLocation(this LocationRegistrationRequestLocation self)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            return new CashRegisterLocation(
                cashRegisterCode: self.CashRegisterCode,
                location: self.Location);
        }
    }
}
