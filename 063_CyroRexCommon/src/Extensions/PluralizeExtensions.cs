/*
 * Picks one of several format strings by a count and formats the count into it. Each int, uint,
 * long and nullable overload widens the value to long? and calls the long? overload; a uint always
 * fits in long, so no value changes. The non-nullable overloads pass null for formatNull, which is
 * never used because their value is never null.
 */
using System;
using System.Globalization;

namespace CyroRex.Common.Extensions
{
	public static class PluralizeExtensions
	{
		#region Static Methods

		public static string ToPluralizedString(this int self, string formatOne, string formatFew, string formatOther,
			string formatZero, CultureInfo culture = null) =>
			ToPluralizedString((long?)self, formatOne, formatFew, formatOther, formatZero, null, culture);

		public static string ToPluralizedString(this uint self, string formatOne, string formatFew, string formatOther,
			string formatZero, CultureInfo culture = null) =>
			ToPluralizedString((long?)self, formatOne, formatFew, formatOther, formatZero, null, culture);

		public static string ToPluralizedString(this long self, string formatOne, string formatFew, string formatOther,
			string formatZero, CultureInfo culture = null) =>
			ToPluralizedString((long?)self, formatOne, formatFew, formatOther, formatZero, null, culture);


		public static string ToPluralizedString(this int? self, string formatOne, string formatFew, string formatOther,
			string formatZero, string formatNull, CultureInfo culture = null) =>
			ToPluralizedString(self.HasValue ? (long)self.Value : (long?)null, formatOne, formatFew, formatOther, formatZero, formatNull, culture);

		public static string ToPluralizedString(this uint? self, string formatOne, string formatFew, string formatOther,
			string formatZero, string formatNull, CultureInfo culture = null) =>
			ToPluralizedString(self.HasValue ? (long)self.Value : (long?)null, formatOne, formatFew, formatOther, formatZero, formatNull, culture);

		public static string ToPluralizedString(this long? self, string formatOne, string formatFew, string formatOther,
			string formatZero, string formatNull, CultureInfo culture = null)
		{
			string format;

			if (self == null)
			{
				format = formatNull;
			}
			else
			{
				// Fixed buckets: 0 is zero, 1 is one, 2 to 4 are few, and everything else,
				// including 5, 21 and negatives, is other; so 3 selects formatFew and 22 selects
				// formatOther.
				switch (self.Value)
				{
					case 0:
						format = formatZero; break;
					case 1:
						format = formatOne; break;
					case 2:
					case 3:
					case 4:
						format = formatFew; break;
					default:
						format = formatOther; break;
				}
			}

			// A null format for the chosen case falls back to the bare number, or to null when the
			// count itself is null.
			if (format == null)
			{
				return culture == null ? self?.ToString() : self?.ToString(culture);
			}

			// The count is argument {0}, so a format of "{0} files" with a count of 3 gives "3
			// files".
			return culture == null ? String.Format(format, self) : String.Format(culture, format, self);
		}

		#endregion Static Methods
	}
}
