/*
 * Turns a numbering period unit into the start of the matching period for a given timestamp, using
 * the StartOfDay, StartOfMonth and StartOfYear helpers; any other unit value throws
 * NotImplementedException instead of falling back.
 */
namespace CyroRex.mPOS.Core.Extensions
{
    using System;
    using CyroRex.Common.Extensions;
    using CyroRex.mPOS.Core.Models;

    public static class DateTimeOffsetExtensions
    {
        public static DateTimeOffset StartOf(this DateTimeOffset self, NumberingPeriodUnit periodUnit)
        {
            switch (periodUnit)
            {
                case NumberingPeriodUnit.Day:
                    return self.StartOfDay();

                case NumberingPeriodUnit.Month:
                    return self.StartOfMonth();

                case NumberingPeriodUnit.Year:
                    return self.StartOfYear();

                default:
                    throw new NotImplementedException();
            }
        }
    }
}
