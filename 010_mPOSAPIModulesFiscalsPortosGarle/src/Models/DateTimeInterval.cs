/*
 * Date-time range with ordered bounds; DeepClone returns an independent copy, so extending one
 * range leaves the other unchanged.
 */
namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Models
{
    using System;

    internal class DateTimeInterval : Interval<DateTime>
    {
        public DateTimeInterval(DateTime dateFrom, DateTime dateTo)
            : base(dateFrom, dateTo)
        {

        }

        public DateTimeInterval DeepClone()
        {
            return new DateTimeInterval(From, To);
        }
    }
}
