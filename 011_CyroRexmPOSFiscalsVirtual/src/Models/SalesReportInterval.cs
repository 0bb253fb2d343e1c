/*
 * Tracks the report-number range and the close-date range covered by a set of reports; both ranges
 * stay null until the first Extend call.
 */
using System;

namespace CyroRex.mPOS.Fiscals.Virtual.Models
{
	internal class SalesReportInterval
	{
		public NumericInterval Numeric { get; set; }
		public DateTimeInterval DateTime { get; set; }

		internal SalesReportInterval DeepClone()
		{
			return new SalesReportInterval()
			{
				Numeric = Numeric?.DeepClone(),
				DateTime = DateTime?.DeepClone()
			};
		}

		internal void Extend(NumericInterval interval)
		{
			if (Numeric == null)
			{
				// The incoming interval is cloned so that later extensions change this object's
				// copy, not the caller's instance.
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

		internal void Extend(DailySalesReport dsr)
		{
			if (dsr == null)
			{
				throw new ArgumentNullException(nameof(dsr));
			}

			// A report without a close date throws before either range is touched.
			if (dsr.CloseDate == null)
			{
				throw new ArgumentException("Closed daily sales report expected.");
			}

			var date = dsr.CloseDate.Value;
			if (DateTime == null)
			{
				// The first report starts a single-point range; for example, report 7 gives the
				// number range 7 to 7.
				DateTime = new DateTimeInterval(date, date);
			}
			else
			{
				DateTime.Extend(date);
			}

			var number = dsr.Number;
			if (Numeric == null)
			{
				Numeric = new NumericInterval(number, number);
			}
			else
			{
				Numeric.Extend(number);
			}
		}
	}
}
