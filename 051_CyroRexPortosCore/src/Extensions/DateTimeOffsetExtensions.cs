/*
 * Finds the start of the day, month or year that contains a timestamp, choosing the shared helper
 * from a NumberingPeriodUnit value.
 */
using System;
using CyroRex.Portos.Core.Models;
using static CyroRex.Common.Extensions.DateTimeOffsetExtensions;

namespace CyroRex.Portos.Core.Extensions
{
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
                // Any other unit value, including one cast from an undefined number, throws
                // NotImplementedException.
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
