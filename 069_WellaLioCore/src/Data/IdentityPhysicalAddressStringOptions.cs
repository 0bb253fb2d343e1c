using System;

namespace WellaLio.Core.Data
{
    /// <summary>
    /// Flags: values combine bitwise, so None must stay 0 and each member needs its own bit.
    /// </summary>
    [Flags]
    public enum IdentityPhysicalAddressStringOptions
    {
        None = 0b00,

        /// <summary>
        /// Skip country
        /// </summary>
        HideCountry = 0b01,

        /// <summary>
        /// Skip domesic country
        /// </summary>
        HideDomesicCountry = 0b10
    }
}
