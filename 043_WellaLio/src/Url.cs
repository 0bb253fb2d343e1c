/*
 * Joins URL pieces while keeping a single separator between them, then percent-escapes the joined
 * string. The separator depends on where the result is: '/' in the path, '&' once a '?' has been
 * seen, and none after '#'. When a piece begins with '?' or '#', or the result ends with one, that
 * character is used as the separator instead.
 */
using System;
using System.Text.RegularExpressions;

namespace WellaLio;

static class Url
{
	public static string Combine(params string[] parts)
	{
		if (parts == null) {
			throw new ArgumentNullException("parts");
		}
		string result = "";
		bool inQuery = false;
		bool inFragment = false;
		foreach (string part in parts) {
			if (string.IsNullOrEmpty(part)) {
				continue;
			}
			if (result.EndsWith("?", StringComparison.Ordinal) || part.StartsWith("?", StringComparison.Ordinal)) {
				result = CombineEnsureSingleSeparator(result, part, '?');
			} else if (result.EndsWith("#", StringComparison.Ordinal) || part.StartsWith("#", StringComparison.Ordinal)) {
				result = CombineEnsureSingleSeparator(result, part, '#');
			} else if (inFragment) {
				result += part;
			} else if (inQuery) {
				result = CombineEnsureSingleSeparator(result, part, '&');
			} else {
				result = CombineEnsureSingleSeparator(result, part, '/');
			}
			if (part.Contains("#")) {
				inQuery = false;
				inFragment = true;
			} else if (!inFragment && part.Contains("?")) {
				inQuery = true;
			}
		}
		return EncodeIllegalCharacters(result);
	}

	private static string CombineEnsureSingleSeparator(string a, string b, char separator)
	{
		if (string.IsNullOrEmpty(a)) {
			return b;
		}
		if (string.IsNullOrEmpty(b)) {
			return a;
		}
		return a.TrimEnd(separator) + separator + b.TrimStart(separator);
	}

	private static string EncodeIllegalCharacters(string s, bool encodeSpaceAsPlus = false)
	{
		if (string.IsNullOrEmpty(s)) {
			return s;
		}
		if (encodeSpaceAsPlus) {
			s = s.Replace(" ", "+");
		}
		if (!s.Contains("%")) {
			return Uri.EscapeUriString(s);
		}
		// Escapes only the text between existing %XX sequences, so parts that are already encoded
		// keep their form instead of having their % escaped again.
		return Regex.Replace(s, "(.*?)((%[0-9A-Fa-f]{2})|$)", c => {
			string unencoded = c.Groups[1].Value;
			string encoded = c.Groups[2].Value;
			return Uri.EscapeUriString(unencoded) + encoded;
		});
	}
}
