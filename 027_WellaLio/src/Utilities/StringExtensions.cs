/*
 * String helpers: a negated null-or-empty test and a check for any control character, such as a
 * tab or newline.
 */
using System.Linq;

namespace Utilities;

internal static class StringExtensions
{
	public static bool IsNotNullOrEmpty(this string text)
	{
		return !string.IsNullOrEmpty(text);
	}

	public static bool HasControlCharacters(this string text)
	{
		// Null text throws, because Any requires a non-null source.
		return text.Any((char c) => char.IsControl(c));
	}
}
