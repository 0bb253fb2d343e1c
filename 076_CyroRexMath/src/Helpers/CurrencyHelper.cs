using System;
using System.Globalization;

namespace CyroRex.Math.Helpers {
    public static class CurrencyHelper {
        /// <summary>
        /// ISOCurrencySymbol is alpha-3 in ISO-4217 which matches <see cref="Currency"/> symbol.
        /// </summary>
        /// <returns></returns>
        public static Currency GetDomesticCurrency() {
            // Follows the thread's current culture region, so the result changes with culture
            // settings.
            return GetDomesticCurrency(RegionInfo.CurrentRegion);
        }

        /// <summary>
        /// ISOCurrencySymbol is alpha-3 in ISO-4217 which matches <see cref="Currency"/> symbol.
        /// </summary>
        /// <param name="region">Geographical location, eg. Slovenia.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static Currency GetDomesticCurrency(RegionInfo region) {
            if (region == null) {
                throw new ArgumentNullException(nameof(region));
            }
            // Enum.Parse throws ArgumentException when the region's ISO code has no matching
            // Currency member, so an unlisted currency fails here rather than falling back.
            return (Currency)Enum.Parse(typeof(Currency), region.ISOCurrencySymbol);
        }
    }
}
