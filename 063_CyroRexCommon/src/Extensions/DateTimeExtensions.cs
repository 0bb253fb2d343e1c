/*
 * Extension methods that find the start and end of the hour, day, week, month, quarter, half-year
 * and year around a DateTime. Each end is built as the next period's start minus one tick, so 31
 * March ends at 23:59:59.9999999. The previous-period methods step back one tick from a start and
 * then take the start of that period.
 */
using System;

namespace CyroRex.Common.Extensions
{
	public static class DateTimeExtensions
	{
		/// <summary>
		/// Truncates rather than rounds: ticks past the hour are dropped, so 10:59 gives 10:00.
		/// </summary>
		public static DateTime RoundToWholeHour(this DateTime self) =>
			new DateTime(self.Ticks - (self.Ticks % TimeSpan.TicksPerHour), self.Kind);

		public static DateTime EndOfDay(this DateTime self) =>
			self.Date.AddDays(1d).AddTicks(-1);


		#region Start and end of week

		/// <summary>
		/// Days back to the first weekday, kept in 0..6 by adding 7 before the modulo; for a Sunday
		/// with Monday first, (7 + (0 - 1)) % 7 = 6 days back.
		/// </summary>
		public static DateTime StartOfWeek(this DateTime self, DayOfWeek firstDayOfWeek) =>
			self.AddDays(-((7 + (self.DayOfWeek - firstDayOfWeek)) % 7)).Date;

		public static DateTime EndOfWeek(this DateTime self, DayOfWeek firstDayOfWeek) =>
			self.StartOfWeek(firstDayOfWeek).AddDays(7d).AddTicks(-1);

		#endregion Start and end of week


		#region Start and end of month

		public static DateTime StartOfMonth(this DateTime self) =>
			new DateTime(self.Year, self.Month, 1, 0, 0, 0, self.Kind);

		public static DateTime EndOfMonth(this DateTime self) =>
			self.StartOfMonth().AddMonths(1).AddTicks(-1);

		public static DateTime EndOfNextMonth(this DateTime self) =>
			self.StartOfMonth().AddMonths(2).AddTicks(-1);

		public static DateTime EndOfPreviousMonth(this DateTime self) =>
			self.StartOfMonth().AddTicks(-1);

		public static DateTime StartOfPreviousMonth(this DateTime self) =>
			self.EndOfPreviousMonth().StartOfMonth();

		#endregion Start and end of month


		#region Start and end of quarter

		/// <summary>
		/// Zero-based: August gives (8 - 1) / 3 = 2, so GetQuarterNumber returns 3 and
		/// StartOfQuarter starts in month 2 * 3 + 1 = 7.
		/// </summary>
		public static int GetQuarterIndex(this DateTime self) =>
			(self.Month - 1) / 3;

		public static int GetQuarterNumber(this DateTime self) =>
			self.GetQuarterIndex() + 1;

		public static DateTime StartOfQuarter(this DateTime self)
		{
			int quarterIndex = self.GetQuarterIndex();

			return new DateTime(self.Year, (quarterIndex * 3) + 1, 1);
		}

		public static DateTime EndOfQuarter(this DateTime self) =>
			self.StartOfQuarter().AddMonths(3).AddTicks(-1);

		/// <summary>
		/// For 10 February, the previous quarter ends on 31 December of the prior year, and its
		/// quarter start is 1 October of that year.
		/// </summary>
		public static DateTime StartOfPreviousQuarter(this DateTime self) =>
			self.EndOfPreviousQuarter().StartOfQuarter();

		public static DateTime EndOfPreviousQuarter(this DateTime self) =>
			self.StartOfQuarter().AddTicks(-1);

		#endregion Start and end of quarter

		#region Start and end of half-year

		public static int GetHalfYearIndex(this DateTime self) =>
			(self.Month - 1) / 6;

		public static int GetHalfYearNumber(this DateTime self) =>
			self.GetHalfYearIndex() + 1;

		public static DateTime StartOfHalfYear(this DateTime self)
		{
			int halfYearIndex = self.GetHalfYearIndex();

			return new DateTime(self.Year, (halfYearIndex * 6) + 1, 1);
		}

		public static DateTime EndOfHalfYear(this DateTime self) =>
			self.StartOfHalfYear().AddMonths(6).AddTicks(-1);

		public static DateTime StartOfPreviousHalfYear(this DateTime self) =>
			self.EndOfPreviousHalfYear().StartOfHalfYear();

		public static DateTime EndOfPreviousHalfYear(this DateTime self) =>
			self.StartOfHalfYear().AddTicks(-1);

		#endregion Start and end of half-year

		#region Start and end of year

		public static DateTime StartOfYear(this DateTime self) =>
			new DateTime(self.Year, 1, 1, 0, 0, 0, self.Kind);

		public static DateTime EndOfYear(this DateTime self) =>
			self.StartOfYear().AddYears(1).AddTicks(-1);

		public static DateTime StartOfPreviousYear(this DateTime self) =>
			self.StartOfYear().AddYears(-1);

		public static DateTime EndofPreviousYear(this DateTime self) =>
			self.StartOfYear().AddTicks(-1);

		#endregion Start and end of year
	}
}
