/*
 * Holds an IBAN only in normalized, validated form. Input is stripped to letters and digits and
 * uppercased. It is then checked for overall length, a letter country code, digit check digits, a
 * per-country length where the code is in the table, and the MOD-97 checksum. The constructor and
 * TryParse both run Normalize before IsValid; the constructor throws where TryParse returns false.
 * IsValid is public but does no normalizing itself. Equality comes from the record struct over the
 * stored normalized text, so inputs that differ only in spacing or letter case compare equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace WellaLio
{
	public readonly record struct Iban : IEquatable<Iban>
	{
		/// <summary>
		/// Holds the normalized text. It is null only in default(Iban), which never passes through
		/// the constructor, so Value and ToString return null there.
		/// </summary>
		private readonly string value;
		public string Value => value;

		public Iban(string value)
		{
			if (value == null)
			{
				// Null is rejected up front with an ArgumentNullException rather than reaching
				// Normalize.
				throw new ArgumentNullException(ExpressionNames.Strings.x());
			}

			var normalizedValue = Normalize(value);

			if (IsValid(normalizedValue) == false)
			{
				// The message embeds the raw input as given, not the normalized form.
				throw new FormatException(ExpressionNames.Strings.GF() + value + ExpressionNames.Strings.Gf());
			}

			this.value = normalizedValue;
		}

		public static implicit operator string(Iban iban) => iban.Value;

		/// <summary>
		/// Converting from a string runs full validation, so an invalid string throws
		/// FormatException at the point of assignment.
		/// </summary>
		public static implicit operator Iban(string value) => new(value);

		public static Iban Parse(string value) => new(value);

		public static bool TryParse(string? value, out Iban iban)
		{
			iban = default;

			if (value == null)
			{
				return false;
			}

			var normalizedValue = Normalize(value);

			if (IsValid(normalizedValue) == false)
			{
				return false;
			}

			// The constructor repeats normalization and validation on this already-checked text.
			iban = new Iban(normalizedValue);
			return true;
		}

		public override string ToString() => Value;

		/// <summary>
		/// Keeps only characters for which char.IsLetterOrDigit is true and uppercases them
		/// invariantly, so "ab-12 c" becomes "AB12C". Spaces and punctuation are dropped rather
		/// than causing rejection.
		/// </summary>
		private static string Normalize(string s) => new string(s.AsEnumerable().Where(char.IsLetterOrDigit).Select(char.ToUpperInvariant).ToArray());

		public static bool IsValid(string s)
		{
			// These bounds apply to every country, including codes missing from the length table.
			if (s.Length is < 15 or > 34) return false;

			// Minimum length check before slicing s[0..2] and s[2..4].
			if (s.Length < 4) return false;

			// Rule 1: Country code must be letters (CC)
			if (char.IsLetter(s[0]) == false || char.IsLetter(s[1]) == false) return false;

			// Rule 2: Check digits must be digits (DD)
			if (char.IsDigit(s[2]) == false || char.IsDigit(s[3]) == false) return false;

			// Rule 3: Alphanumeric characters only (Base36)
			if (s.All(char.IsLetterOrDigit) == false) return false;

			// Rule 4: Country-specific length check
			var countryCode = s[..2];
			// Codes absent from the table skip this check and are limited only by the 15 to 34
			// bound. The lookup uses the dictionary's default case-sensitive comparer.
			if (IbanLengthByCountry.TryGetValue(countryCode, out var expectedLength))
			{
				if (s.Length != expectedLength)
				{
					return false;
				}
			}

			// Rule 5: MOD-97-10 Check
			// Move first 4 chars to the end and check modulo 97 remainder is 1.
			return IsValidChecksum(s[4..] + s[..4]);
		}

		// MOD-97 checksum calculation without building a potentially massive numeric string.
		private static bool IsValidChecksum(string s)
		{
			var remainder = 0;
			// Treats the characters as one long decimal number and reduces it modulo 97 after
			// every digit. The remainder stays below 97, so remainder * 10 + 9 is at most 969 and
			// never overflows an int. The final remainder still equals the whole number mod 97.
			foreach (var c in s)
			{
				if (char.IsDigit(c))
				{
					// c - 48 maps '0'..'9' to 0..9. For example, remainder 5 followed by '7' gives
					// (50 + 7) % 97 = 57.
					remainder = ((remainder * 10) + (c - 48)) % 97;
				}
				else
				{
					// 'A' is 10, 'B' is 11, etc.
					var val = c - 65 + 10;
					// Two-digit letter values are fed as two decimal digits. For 'B' (11),
					// starting from remainder 0, the first step gives 1 and the second gives (10 +
					// 1) % 97 = 11, the same as appending "11" to the number.
					if (val is >= 10 and < 100)
					{
						remainder = ((remainder * 10) + (val / 10)) % 97;
						remainder = ((remainder * 10) + (val % 10)) % 97;
					}
					else
					{
						var str = val.ToString();
						foreach (var b in str)
						{
							remainder = ((remainder * 10) + (b - 48)) % 97;
						}
					}
				}
			}

			// Only a remainder of exactly 1 passes; 0 or any other value fails.
			return remainder == 1;
		}

		/// <summary>
		/// Required total length per two-character country code, consulted only by IsValid.
		/// </summary>
		private static readonly Dictionary<string, int> IbanLengthByCountry = new()
		{
			[ExpressionNames.Strings.GG()] = 28,
			[ExpressionNames.Strings.Gg()] = 24,
			[ExpressionNames.Strings.GH()] = 20,
			[ExpressionNames.Strings.Gh()] = 28,
			[ExpressionNames.Strings.GI()] = 20,
			[ExpressionNames.Strings.Gi()] = 16,
			[ExpressionNames.Strings.GJ()] = 22,
			[ExpressionNames.Strings.Gj()] = 22,
			[ExpressionNames.Strings.GK()] = 29,
			[ExpressionNames.Strings.Gk()] = 28,
			[ExpressionNames.Strings.GL()] = 21,
			[ExpressionNames.Strings.Gl()] = 22,
			[ExpressionNames.Strings.GM()] = 28,
			[ExpressionNames.Strings.Gm()] = 24,
			[ExpressionNames.Strings.GN()] = 22,
			[ExpressionNames.Strings.Gn()] = 18,
			[ExpressionNames.Strings.GO()] = 28,
			[ExpressionNames.Strings.Go()] = 20,
			[ExpressionNames.Strings.GP()] = 24,
			[ExpressionNames.Strings.Gp()] = 18,
			[ExpressionNames.Strings.GQ()] = 18,
			[ExpressionNames.Strings.Gq()] = 27,
			[ExpressionNames.Strings.GR()] = 22,
			[ExpressionNames.Strings.Gr()] = 22,
			[ExpressionNames.Strings.GS()] = 23,
			[ExpressionNames.Strings.Gs()] = 18,
			[ExpressionNames.Strings.GT()] = 27,
			[ExpressionNames.Strings.Gt()] = 28,
			[ExpressionNames.Strings.GU()] = 21,
			[ExpressionNames.Strings.Gu()] = 28,
			[ExpressionNames.Strings.GV()] = 22,
			[ExpressionNames.Strings.Gv()] = 23,
			[ExpressionNames.Strings.GW()] = 23,
			[ExpressionNames.Strings.Gw()] = 26,
			[ExpressionNames.Strings.GX()] = 27,
			[ExpressionNames.Strings.Gx()] = 30,
			[ExpressionNames.Strings.GY()] = 30,
			[ExpressionNames.Strings.Gy()] = 20,
			[ExpressionNames.Strings.GZ()] = 28,
			[ExpressionNames.Strings.Gz()] = 32,
			[ExpressionNames.Strings.gA()] = 21,
			[ExpressionNames.Strings.ga()] = 20,
			[ExpressionNames.Strings.gB()] = 20,
			[ExpressionNames.Strings.gb()] = 21,
			[ExpressionNames.Strings.gC()] = 27,
			[ExpressionNames.Strings.gc()] = 24,
			[ExpressionNames.Strings.gD()] = 22,
			[ExpressionNames.Strings.gd()] = 19,
			[ExpressionNames.Strings.gE()] = 27,
			[ExpressionNames.Strings.ge()] = 31,
			[ExpressionNames.Strings.gF()] = 30,
			[ExpressionNames.Strings.gf()] = 18,
			[ExpressionNames.Strings.gG()] = 15,
			[ExpressionNames.Strings.gg()] = 24,
			[ExpressionNames.Strings.gH()] = 28,
			[ExpressionNames.Strings.gh()] = 29,
			[ExpressionNames.Strings.gI()] = 25,
			[ExpressionNames.Strings.gi()] = 29,
			[ExpressionNames.Strings.gJ()] = 24,
			[ExpressionNames.Strings.gj()] = 22,
			[ExpressionNames.Strings.gK()] = 24,
			[ExpressionNames.Strings.gk()] = 31,
			[ExpressionNames.Strings.gL()] = 24,
			[ExpressionNames.Strings.gl()] = 19,
			[ExpressionNames.Strings.dd()] = 24,
			[ExpressionNames.Strings.gM()] = 27,
			[ExpressionNames.Strings.gm()] = 25,
			[ExpressionNames.Strings.gN()] = 28,
			[ExpressionNames.Strings.gn()] = 23,
			[ExpressionNames.Strings.gO()] = 24,
			[ExpressionNames.Strings.go()] = 26,
			[ExpressionNames.Strings.gP()] = 29,
			[ExpressionNames.Strings.gp()] = 22,
			[ExpressionNames.Strings.gQ()] = 24,
			[ExpressionNames.Strings.gq()] = 20
		};
	}
}
