/*
 * Quantity helpers: a default-value check, and an absolute value that keeps the unit.
 */
using System;

namespace CyroRex.Math.Extensions
{
    public static class QuantityExtensions
    {
        internal static bool EqualsDefaultValue(this Quantity self)
        {
            return self == default(Quantity);
        }

        public static Quantity Abs(this Quantity self)
        {
            // Only the sign changes, so an amount of -3 becomes 3.
            var value = System.Math.Abs(self.Amount);
            return new Quantity(value, self.Unit);
        }
    }
}
