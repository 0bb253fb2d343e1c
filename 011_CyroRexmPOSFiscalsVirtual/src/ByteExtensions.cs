/*
 * Range checks for byte values used as VAT category numbers and VAT rate percentages, each paired
 * with a Throw method that raises ArgumentOutOfRangeException when its check fails.
 */
using System;

namespace CyroRex.mPOS.Fiscals.Virtual
{
    internal static class ByteExtensions
    {
        public static bool IsValidVatCategory(this byte self)
        {
            // Both bounds are inclusive, so with the limits 1 and 5, values 0 and 6 fail.
            return self >= Constants.MinVatCategoryNumber && self <= Constants.MaxVatCategoryNumber;
        }

        public static bool IsValidVatRate(this byte self)
        {
            return self >= 0 && self <= 100;
        }

        public static void ThrowIfIsNotValidVatCategory(this byte self)
        {
            if (!self.IsValidVatCategory())
                throw new ArgumentOutOfRangeException($"Provided value ({self}) does not represent VAT category.");
        }

        public static void ThrowIfIsNotValidVatRate(this byte self)
        {
            if (!self.IsValidVatRate())
                throw new ArgumentOutOfRangeException($"Provided value ({self}) does not represent VAT rate.");
        }
    }
}
