/*
 * String helpers: one checks that text holds only ASCII letters and digits (empty text passes),
 * and one truncates text to a maximum length.
 */
using System;
using System.Text.RegularExpressions;

namespace CyroRex.DBF.Extensions
{
	internal static class StringExtensions
	{
		public static bool IsAlphaNumeric(this string self)
		{
			return new Regex(@"^[a-zA-Z0-9]*$").IsMatch(self);
		}

		internal static string Crop(this string self, int maxLength)
		{
			return self.Substring(0, Math.Min(self.Length, maxLength));
		}
	}
}
