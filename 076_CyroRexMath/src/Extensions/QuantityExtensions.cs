using System;

namespace CyroRex.Math.Extensions
{
    public static class QuantityExtensions
    {
        internal static bool EqualsDefaultValue(this Quantity self)
        {
            var result = self == default(Quantity);
            return result;
        }

        public static Quantity Abs(this Quantity self)
        {
            // Only the sign of Amount changes; the Unit is carried over as is.
            var value = System.Math.Abs(self.Amount);
            var result = new Quantity(value, self.Unit);
            return result;
        }
    }
}
