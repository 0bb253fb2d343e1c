using System.Globalization;

namespace CyroRex.Math
{
    /// <summary>
    /// Provides methods that exposes the payment currency helpers such as:
    /// - provides a method which returns the currency that is used in the domestic (local) market.
    /// </summary>
    public static class CurrencyHelper
    {
        /// <summary>
        /// Gets the currency that is used in the domestic (local) market.
        /// </summary>
        /// <returns>Currency of the domestic market.</returns>
        public static Currency GetDomesticCurrency()
        {
            var value = RegionInfo.CurrentRegion.ISOCurrencySymbol;
            // Enum.Parse is case-sensitive here and throws ArgumentException when the current
            // region's ISO currency symbol has no matching Currency member.
            return (Currency)System.Enum.Parse(typeof(Currency), value);
        }
    }
}
