/*
 * Reads a Location's Value as one of three concrete kinds. Each accessor rejects a null Location
 * and returns null when Value holds another kind or nothing, so a caller can try each in turn.
 */
using WellaLio.Core.Data;
using WellaLio.Core.Helpers;
using System;

namespace WellaLio.Core.Extensions
{
    /// <summary>Represents a cash register location extensions.</summary>
    public static class CashRegisterLocationExtensions
    {
        /// <summary>Gets a physical address value.</summary>
        public static PhysicalAddress GetValueAsPhysicalAddress(this Location self)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));

            return self.Value as PhysicalAddress;
        }

        /// <summary>Gets a geo coordinates value.</summary>
        public static GeoCoordinates? GetValueAsGeoCoordinates(this Location self)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));

            var addr = self.Value;
            // The type pattern also fails on a null Value, which then falls through to the null
            // return.
            if (addr is GeoCoordinates coordinates)
            {
                return coordinates;
            }

            return null;
        }

        /// <summary>Gets an other location value.</summary>
        public static CashRegisterOtherLocation GetValueAsOther(this Location self)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));

            return self.Value as CashRegisterOtherLocation;
        }
    }
}
