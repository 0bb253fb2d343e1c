/*
 * Converts a location registration request into a CashRegisterLocation by copying the cash
 * register code and location as they are. A null request throws ArgumentNullException instead of
 * producing a location.
 */
using System;
using WellaLio;
using WellaLio.Core.Data;

namespace ReceiptMapping
{
    internal static class LocationRequestExtensions
    {
        public static CashRegisterLocation ToCashRegisterLocation(this LocationRegistrationRequestLocation locationRegistrationRequestLocation)
        {
            if (locationRegistrationRequestLocation is null)
            {
                throw new ArgumentNullException(nameof(locationRegistrationRequestLocation));
            }

            return new CashRegisterLocation(locationRegistrationRequestLocation.CashRegisterCode, locationRegistrationRequestLocation.Location);
        }
    }
}
