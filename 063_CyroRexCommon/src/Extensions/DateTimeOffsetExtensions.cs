/*
 * Same period calculations as for DateTime, applied to DateTimeOffset values. Every result keeps
 * the input's Offset, so boundaries fall on the local clock of that offset rather than in UTC.
 * Ends are one tick before the next period's start.
 */
using System;

namespace CyroRex.Common.Extensions
{
	public static class DateTimeOffsetExtensions
	{
		/// <summary>
		/// Drops minutes, seconds and ticks past the hour on the local clock, so 10:59 +05:30
		/// becomes 10:00 +05:30.
		/// </summary>
		public static DateTimeOffset RoundToWholeHour(this DateTimeOffset self) =>
			new DateTimeOffset(self.Ticks - (self.Ticks % TimeSpan.TicksPerHour), self.Offset);

		/// <summary>
		/// Ticks here count clock time under the offset, so truncating to a multiple of TicksPerDay
		/// gives local midnight: 18:30 at +02:00 becomes 00:00 of the same day at +02:00.
		/// </summary>
		public static DateTimeOffset StartOfDay(this DateTimeOffset self) =>
			new DateTimeOffset(self.Ticks - (self.Ticks % TimeSpan.TicksPerDay), self.Offset);

		public static DateTimeOffset EndOfDay(this DateTimeOffset self) =>
			self.StartOfDay().AddDays(1d).AddTicks(-1);


		#region Start and end of week

		/// <summary>
		/// Days back to the first weekday, as in the DateTime version: a Wednesday with Monday
		/// first gives (7 + 2) % 7 = 2, and StartOfDay then clears the time.
		/// </summary>
		public static DateTimeOffset StartOfWeek(this DateTimeOffset self, DayOfWeek firstDayOfWeek) =>
			self.AddDays(-((7 + (self.DayOfWeek - firstDayOfWeek)) % 7)).StartOfDay();

		public static DateTimeOffset EndOfWeek(this DateTimeOffset self, DayOfWeek firstDayOfWeek) =>
			self.StartOfWeek(firstDayOfWeek).AddDays(7d).AddTicks(-1);

		#endregion Start and end of week


		#region Start and end of month

		public static DateTimeOffset StartOfMonth(this DateTimeOffset self) =>
			new DateTimeOffset(self.Year, self.Month, 1, 0, 0, 0, self.Offset);

		public static DateTimeOffset EndOfMonth(this DateTimeOffset self) =>
			self.StartOfMonth().AddMonths(1).AddTicks(-1);

		public static DateTimeOffset EndOfNextMonth(this DateTimeOffset self) =>
			self.StartOfMonth().AddMonths(2).AddTicks(-1);

		/// <summary>
		/// One tick before this month's start, which is the last instant of the previous month at
		/// the same offset.
		/// </summary>
		public static DateTimeOffset EndOfPreviousMonth(this DateTimeOffset self) =>
			self.StartOfMonth().AddTicks(-1);

		public static DateTimeOffset StartOfPreviousMonth(this DateTimeOffset self) =>
			self.EndOfPreviousMonth().StartOfMonth();

		#endregion Start and end of month


		#region Start and end of quarter

		public static int GetQuarterIndex(this DateTimeOffset self) =>
			(self.Month - 1) / 3;

		public static int GetQuarterNumber(this DateTimeOffset self) =>
			self.GetQuarterIndex() + 1;

		public static DateTimeOffset StartOfQuarter(this DateTimeOffset self)
		{
			int quarterIndex = self.GetQuarterIndex();

			return new DateTimeOffset(self.Year, (quarterIndex * 3) + 1, 1, 0, 0, 0, self.Offset);
		}

		public static DateTimeOffset EndOfQuarter(this DateTimeOffset self) =>
			self.StartOfQuarter().AddMonths(3).AddTicks(-1);

		public static DateTimeOffset StartOfPreviousQuarter(this DateTimeOffset self) =>
			self.EndOfPreviousQuarter().StartOfQuarter();

		public static DateTimeOffset EndOfPreviousQuarter(this DateTimeOffset self) =>
			self.StartOfQuarter().AddTicks(-1);

		#endregion Start and end of quarter

		#region Start and end of half-year

		/// <summary>
		/// Zero-based: months 1 to 6 give 0 and months 7 to 12 give 1, so StartOfHalfYear picks
		/// month 1 or 7.
		/// </summary>
		public static int GetHalfYearIndex(this DateTimeOffset self) =>
			(self.Month - 1) / 6;

		public static int GetHalfYearNumber(this DateTimeOffset self) =>
			self.GetHalfYearIndex() + 1;

		public static DateTimeOffset StartOfHalfYear(this DateTimeOffset self)
		{
			int halfYearIndex = self.GetHalfYearIndex();

			return new DateTimeOffset(self.Year, (halfYearIndex * 6) + 1, 1, 0, 0, 0, self.Offset);
		}

		public static DateTimeOffset EndOfHalfYear(this DateTimeOffset self) =>
			self.StartOfHalfYear().AddMonths(6).AddTicks(-1);

		/// <summary>
		/// Steps back one tick from the current half's start into the previous half, then takes
		/// that half's start: for March this is 1 July of the prior year.
		/// </summary>
		public static DateTimeOffset StartOfPreviousHalfYear(this DateTimeOffset self) =>
			self.EndOfPreviousHalfYear().StartOfHalfYear();

		public static DateTimeOffset EndOfPreviousHalfYear(this DateTimeOffset self) =>
			self.StartOfHalfYear().AddTicks(-1);

		#endregion Start and end of half-year


		#region Start and end of year

		public static DateTimeOffset StartOfYear(this DateTimeOffset self) =>
			new DateTimeOffset(self.Year, 1, 1, 0, 0, 0, self.Offset);

		public static DateTimeOffset EndOfYear(this DateTimeOffset self) =>
			self.StartOfYear().AddYears(1).AddTicks(-1);

		public static DateTimeOffset StartOfPreviousYear(this DateTimeOffset self) =>
			self.StartOfYear().AddYears(-1);

		public static DateTimeOffset EndofPreviousYear(this DateTimeOffset self) =>
			self.StartOfYear().AddTicks(-1);

		#endregion Start and end of year
	}
}
