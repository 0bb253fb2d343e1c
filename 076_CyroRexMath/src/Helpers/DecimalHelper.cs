using System;
using System.Globalization;
using System.Numerics;

namespace CyroRex.Math.Helpers {
    public static class DecimalHelper {


        public static decimal GetAmountOfPercentageIncrease(decimal amount, decimal percentage) {
            return amount + GetPercentageAmountOf(amount, percentage);
        }

        public static decimal GetAmountOfPercentageDecrease(decimal amount, decimal percentage) {
            return amount - GetPercentageAmountOf(amount, percentage);
        }

        public static decimal GetPercentageAmountOf(decimal amount, decimal percentage) {
            // A 10 percent share of 200 is 200 * 0.1 = 20. Negative percentages give a negative
            // share.
            return amount * (percentage / 100m);
        }

        /// <summary>
        /// Returns rate on mid base.
        /// </summary>
        /// <param name="ofAmount"></param>
        /// <param name="amount"></param>
        /// <returns>Percentage which <paramref name="amount"/> makes of <paramref name="ofAmount"/>.</returns>
        public static decimal GetPercentageRateOf(decimal ofAmount, decimal amount) {
            if (ofAmount == decimal.Zero) {
                throw new ArgumentOutOfRangeException(nameof(ofAmount));
            }
            // E.g. ofAmount 200 and amount 50 give 25.
            return (amount / ofAmount) * 100m;
        }

        /// <summary>
        /// Gets amount before percentage increase 
        /// such that GetOriginalAmountOfPercentageIncrease(GetAmountOfPercentageIncrease(amount, percentage), percentage) has the same value.
        /// </summary>
        /// <param name="resultAmount">From which percentage is increasing</param>
        /// <param name="percentage"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static decimal GetOriginalAmountOfPercentageIncrease(decimal resultAmount, decimal percentage) {
            if (percentage == (-100.0m)) {
                throw new ArgumentOutOfRangeException(nameof(percentage));
            }
            // Inverse of the increase: 110 at 10 percent gives 110 / 1.1 = 100. At -100 the
            // divisor is zero, hence the guard above.
            return resultAmount / (1m + (percentage / 100m));
        }

        /// <summary>
        /// Gets amount before percentage decrease 
        /// such that GetOriginalAmountOfPercentageDecrease(GetAmountOfPercentageDecrease(amount, percentage), percentage) has the same value.
        /// </summary>
        /// <param name="resultAmount">From which percentage is decreasing</param>
        /// <param name="percentage"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static decimal GetOriginalAmountOfPercentageDecrease(decimal resultAmount, decimal percentage) {
            if (percentage == 100.0m) {
                throw new ArgumentOutOfRangeException(nameof(percentage));
            }
            // Inverse of the decrease: 90 at 10 percent gives 90 / 0.9 = 100. At 100 the divisor
            // is zero, hence the guard above.
            return resultAmount / (1m - (percentage / 100m));
        }

        /// <summary>
        /// Returns scale of decimal number.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int GetScale(decimal value) {
            return DecimalData.Create(value).Scale;
        }

        /// <summary>
        /// Sets scale to specified decimal number.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="scale">Scale to be set. Digits beyond this scale are truncated.</param>
        /// <returns></returns>
        public static decimal SetScale(decimal value, byte scale) {
            // Multiplies up and truncates to drop digits beyond the scale, e.g. 1.239 with scale 2
            // gives 123, then rebuilt as 1.23 with scale 2. Math.Pow goes through double before
            // the cast to decimal.
            DecimalData data = DecimalData.Create(decimal.Truncate(value * (decimal)System.Math.Pow(10, scale)));
            // Reuses the 96-bit integer and sign of the truncated product and only replaces the
            // scale, so the digits are read back divided by 10^scale.
            return new decimal(data.LO, data.MID, data.HI, data.IsNegative, scale);
        }

        internal static int GetStringLength(decimal value) {
            return GetStringLength(value, CultureInfo.InvariantCulture);
        }

        internal static int GetStringLength(decimal value, CultureInfo culture) {
            return value.ToString(culture).Length;
        }

        #region remove trailing zeros
        private static readonly BigInteger Ten = new BigInteger(10);
        private static readonly BigInteger UInt32Mask = new BigInteger(UInt32.MaxValue);

        /// <summary>
        /// Removes trailing zeros with only little overhead
        /// </summary>
        /// <param name="value">decimal number</param>
        /// <returns>The same value with the smallest scale that keeps it exact.</returns>
        public static decimal Normalize(decimal value) {
            var bits = decimal.GetBits(value);

            // Rebuilds the unsigned 96-bit mantissa from the three low ints; the uint casts keep
            // high bits from being read as a sign.
            var mantissa = new BigInteger((uint)bits[0])
                    + (new BigInteger((uint)bits[1]) << 32)
                    + (new BigInteger((uint)bits[2]) << 64);

            // Keeps only the sign bit of the flags word so it can be restored after the scale
            // changes.
            var sign = bits[3] & int.MinValue;
            // Scale sits in bits 16 to 23 of the flags word, and decimal scale is at most 28.
            var exp = ((bits[3] >> 16) & 0x7f);

            //If the exponent is greater than 0
            while (exp > 0) {
                //measure the remainder, if there is a remainder then the number is not divisible anymore by 10 
                BigInteger remainder;
                BigInteger quotient;

                quotient = BigInteger.DivRem(mantissa, Ten, out remainder);

                //If there is a remainder,
                // then break, because it means that we can't divide anymore the value
                if (remainder != BigInteger.Zero)
                    break;

                // Each division by 10 that leaves no remainder drops one trailing zero, so the
                // scale shrinks by one to keep the value equal: 1.500 (1500, scale 3) ends as 15,
                // scale 1. Zero ends with scale 0.
                exp--;
                mantissa = quotient;
            }

            // The mantissa only shrank, so it still fits in 96 bits and the three 32-bit words
            // below hold it exactly.
            bits[3] = (exp << 16) | sign;
            bits[0] = (int)(uint)(mantissa & UInt32Mask);
            mantissa >>= 32;
            bits[1] = (int)(uint)(mantissa & UInt32Mask);
            mantissa >>= 32;
            bits[2] = (int)(uint)(mantissa & UInt32Mask);

            return new decimal(bits);
        }
        #endregion
    }
}
