
/*
 * Tracks the range of daily sales report numbers and close times that a report covers. Each part
 * starts unset, is created on the first Extend call and is passed to the interval's own Extend on
 * later calls. DeepClone gives an independent copy, so a cloned interval can be extended without
 * changing the source.
 */
using System;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Models
{
    internal class SalesReportInterval
    {
        public NumericInterval Numeric { get; set; }

        public DateTimeInterval DateTime { get; set; }

        internal SalesReportInterval DeepClone() => new SalesReportInterval
        {
            Numeric = Numeric?.DeepClone(),
            DateTime = DateTime?.DeepClone()
        };

        /// <summary>
        /// The first interval is cloned rather than stored, so later extensions do not change the
        /// caller's object.
        /// </summary>
        internal void Extend(NumericInterval interval)
        {
            if (Numeric == null)
            {
                Numeric = interval.DeepClone();
            }
            else
            {
                Numeric.Extend(interval);
            }
        }

        internal void Extend(DateTimeInterval interval)
        {
            if (DateTime == null)
            {
                DateTime = interval.DeepClone();
            }
            else
            {
                DateTime.Extend(interval);
            }
        }

        /// <summary>
        /// Folds one closed daily report into both ranges: its close time and number start
        /// single-point intervals when none exist yet, e.g. report 7 gives the numeric interval 7
        /// to 7. A report without a close date throws ArgumentException.
        /// </summary>
        internal void Extend(DailySalesReport dsr)
        {
            if (dsr is null)
            {
                throw new ArgumentNullException(nameof(dsr));
            }

            if (dsr.CloseDate is null)
            {
                throw new ArgumentException("Closed daily sales report expected.");
            }

            var dateTime = dsr.CloseDate.Value;
            if (DateTime == null)
            {
                DateTime = new DateTimeInterval(dateTime, dateTime);
            }
            else
            {
                DateTime.Extend(dateTime);
            }

            var numeric = dsr.Number;
            if (Numeric == null)
            {
                Numeric = new NumericInterval(numeric, numeric);
            }
            else
            {
                Numeric.Extend(numeric);
            }
        }
    }
}
