/*
 * String helpers for emptiness tests, cropping, repeating, formatting, culture-aware containment
 * and conversion to SecureString, mostly thin wrappers over string and LINQ methods.
 */
using CyroRex.Common.Helpers;
using System;
using System.Linq;
using System.Security;

namespace CyroRex.Common.Extensions
{
	public static class StringExtensions
	{
		/// <summary>
		/// Only the empty string counts, and null is not empty, so IsNotEmpty returns true for
		/// null.
		/// </summary>
		public static bool IsEmpty(this string self) =>
			self == String.Empty;

		public static bool IsNullOrEmpty(this string self) =>
			string.IsNullOrEmpty(self);

		public static bool IsNotEmpty(this string self) =>
			!self.IsEmpty();

		[Obsolete("please use IsNotNullNorEmpty, as name of this method is misleading and will be removed in future.")]
		public static bool IsNotNullOrEmpty(this string self) =>
			self.IsNotNullNorEmpty();

		public static bool IsNotNullNorEmpty(this string self) =>
			!string.IsNullOrEmpty(self);

		/// <summary>
		/// Returns the whole string when it is shorter than maxLength; a null string throws
		/// NullReferenceException.
		/// </summary>
		public static string Crop(this string self, uint maxLength) =>
			self.Substring(0, System.Math.Min(self.Length, (int)maxLength));

		/// <summary>
		/// A count of 0 gives an empty string, and a negative count makes Enumerable.Repeat throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		public static string Repeat(this string self, int count) =>
			string.Concat(Enumerable.Repeat(self, count));

		public static string FormatWith(this string self, params object[] args) =>
			string.Format(self, args);

		public static string FormatWith(this string self, IFormatProvider provider, params object[] args) =>
			string.Format(provider, self, args);

		/// <summary>
		/// An empty value is found at index 0, so it always counts as contained.
		/// </summary>
		public static bool Contains(this string self, string value, StringComparison comparsionType) =>
			self.IndexOf(value, comparsionType) >= 0;

		public static string AsNullIfEmpty(this string self) =>
			!string.IsNullOrEmpty(self) ? self : null;

		public static string AsNullIfWhiteSpace(this string self) =>
			!string.IsNullOrWhiteSpace(self) ? self : null;

		public static string FirstCharacterToLower(this string self)
		{
			if (string.IsNullOrEmpty(self))
				return self;

			// Lowercases only the first character with invariant rules: "Name" becomes "name" and
			// "URL" becomes "uRL".
			string result = Char.ToLowerInvariant(self[0]).ToString() ?? "";

			if (self.Length > 1)
				result += self.Substring(1);

			return result;
		}

		public static SecureString ToSecureString(this string self) =>
			SecureStringHelper.ToSecureString(self);
	}
}
