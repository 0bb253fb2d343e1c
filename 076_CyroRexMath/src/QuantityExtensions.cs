/*
 * Gives the Quantity's absolute value with the same unit, so -3 units becomes 3 units.
 */
using System;

namespace CyroRex.Math
{
    /// <summary>
    /// Extension methods for quantity.
    /// </summary>
    public static class QuantityExtensions
    {
        public static Quantity Abs(this Quantity self)
        {
            var amount = System.Math.Abs(self.Amount);

            return new Quantity(amount, self.Unit);
        }
    }
}
