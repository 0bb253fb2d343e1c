/*
 * Converts between calendar dates and whole-day counts measured from the licence epoch constant;
 * the licence codes store these counts as five-digit numbers.
 */
using System;

namespace CyroRex.mPOS.Licence
{
    internal static class DateTimeExtensions
    {
        public static uint GetDaysFromBigBang(this DateTime self)
        {
            // Only the date part counts, so a time ten days and some hours past the epoch gives
            // 10.
            var result = (self.Date - LicenceConstants.BIG_BANG).Days;

            // Dates before the epoch would give a negative count, which cannot become a uint.
            if (result < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(self));
            }

            return Convert.ToUInt32(result);
        }

        public static DateTime ToDateTimeByDaysFromBigBang(this uint self)
        {
            var result = Convert.ToDouble(self);
            return LicenceConstants.BIG_BANG.AddDays(result);
        }
    }
}
