using System;
using CyroRex.Math;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Extensions
{
    internal static class MoneyExtensions
    {
        /// <summary>
        /// Gets the <see cref="Money"/> with the absolute value of its amount.
        /// </summary>
        public static Money Abs(this Money self)
        {
            // Keeps the currency label; only the sign of the amount changes.
            return new Money(System.Math.Abs(self.Amount), self.CurrencyLabel);
        }
    }
}
