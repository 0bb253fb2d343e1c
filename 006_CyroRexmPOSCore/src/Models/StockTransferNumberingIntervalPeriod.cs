/*
 * Describes a numbering period as a positive count of days, months or years, and turns a date into
 * the range that period covers.
 */
using System;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Models.Primitives;

namespace CyroRex.mPOS.Core.Models
{
	public struct StockTransferNumberingIntervalPeriod
	{
		public NumberingPeriodUnit Unit { get; }

		public uint Amount { get; }

		public StockTransferNumberingIntervalPeriod(uint amount, NumberingPeriodUnit unit)
		{
			if (amount == 0) throw new ArgumentOutOfRangeException(nameof(amount));
			Amount = amount;
			Unit = unit;
		}

		public DateTimeOffsetRange GetRange(DateTimeOffset value)
		{
			var periodUnit = this.Unit;
			var start = value.StartOf(periodUnit);
			// The first unit is the one that holds start, so only Amount minus 1 more are added.
			// For example, Amount 3 with Month ends at the end of the month two after start's
			// month.
			var addendum = (int)Amount - 1;
			DateTimeOffset end;

			switch (periodUnit)
			{
				case NumberingPeriodUnit.Day:
					end = start.AddDays(addendum).EndOfDay();
					break;

				case NumberingPeriodUnit.Month:
					end = start.AddMonths(addendum).EndOfMonth();
					break;

				case NumberingPeriodUnit.Year:
					end = start.AddYears(addendum).EndOfYear();
					break;

				default:
					throw new NotImplementedException();
			}

			return new DateTimeOffsetRange(start, end);
		}

		public override string ToString()
		{
			return $"{Amount} {Unit}";
		}
	}
}
