/*
 * Rounds money amounts to a multiple of a step, keeping the sign and currency, and reports the
 * adjustment that the rounding made.
 */
using CyroRex.Math;
using System;

namespace CyroRex.mPOS.Core.Helpers
{
    public sealed class RoundingHelper
    {
        #region Methods

        public static Money RoundAmount(Money amount, decimal treshold)
        {
            if (amount.Amount is decimal.Zero || treshold <= decimal.Zero) return amount;

            var absoluteAmount = System.Math.Abs(amount.Amount);
            var sign = amount.Amount < decimal.Zero ? -1 : +1;

            // Any non-zero amount smaller than the step rounds up to one full step, e.g. 0.02 with
            // step 0.05 becomes 0.05.
            if (absoluteAmount < treshold)
            {
                absoluteAmount = treshold;
            }
            else
            {
                var remainder = absoluteAmount % treshold;
                // Exactly half a step rounds down. For 1.025 with step 0.05, the remainder is
                // 0.025, which is not above 0.025, so the result is 1.00; 1.03 leaves 0.03 and
                // becomes 1.05.
                if (remainder > treshold / 2m)
                {
                    absoluteAmount += treshold - remainder;
                }
                else
                {
                    absoluteAmount -= remainder;
                }
            }

            return new Money(absoluteAmount * sign, amount.CurrencyLabel);
        }

        public static Money GetRoundingAmount(Money amount, decimal treshold)
        {
            Money roundedAmount = RoundAmount(amount, treshold);
            // Rounded minus original, e.g. 1.03 rounded to 1.05 gives 0.02, and -1.03 gives -0.02.
            return roundedAmount - amount;
        }

        #endregion
    }
}
