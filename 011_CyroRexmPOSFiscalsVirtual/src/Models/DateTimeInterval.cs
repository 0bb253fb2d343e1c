/*
 * A date-time range whose DeepClone returns an independent copy, so extending the clone leaves the
 * original unchanged.
 */
using System;

namespace CyroRex.mPOS.Fiscals.Virtual.Models
{
  internal class DateTimeInterval : Interval<DateTime>
  {
    public DateTimeInterval(DateTime dateFrom, DateTime dateTo) : base(dateFrom, dateTo)
    {

    }

    public DateTimeInterval DeepClone()
    {
      return new DateTimeInterval(From, To);
    }
  }
}
