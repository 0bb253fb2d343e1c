using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CyroRex.NData.Extensions;

namespace CyroRex.NData.Edm.Parsers
{
    /// <summary>
    /// Parses and escapes comma-separated array values, where only ',' is special, unlike the
    /// expression parser, which also treats ':' and ';' as special.
    /// </summary>
    public class ArrayArgumentParser
    {
        private const string EscapeChar = "\"";
        private const string ArgGroupName = "arg";
        private const string ValueGroupName = "value";
        private const string ArrayValueSeparator = ",";
        private const string EscapedEscapeSymbol = "\\\"";

        private const string SpecialChars = ArrayValueSeparator;
        private const string NonSpecialChar = "[^" + SpecialChars + "]";

        private readonly Lazy<Regex> lazyRegex;

        /// <summary>
        /// The singleton instance.
        /// </summary>
        public static ArrayArgumentParser Instance { get; } = new ArrayArgumentParser();

        private Regex Regex
        {
            get { return this.lazyRegex.Value; }
        }

        public ArrayArgumentParser()
        {
            // The regex is built on first use and cached per instance.
            this.lazyRegex = new Lazy<Regex>(CreateRegex);
        }

        internal static string Stringify(IEnumerable<string> values)
        {
            var parsableValues = values.Select(Escape).ToArray();

            return string.Join(ArrayValueSeparator, parsableValues);
        }

        /// <summary>
        /// Tries to parse an input array value provider.
        /// </summary>
        /// <param name="rawValue">The input raw value</param>
        /// <param name="args">The parsed array</param>
        /// <returns>
        /// Returns true if the input array value provider is successfully parsed; otherwise false.
        /// </returns>
        public bool TryParse(string rawValue, out string[] args)
        {
            return TryParse(rawValue, true, out args);
        }


        /// <summary>
        /// Tries to parse an input array value provider.
        /// </summary>
        /// <param name="rawValue">The input raw value</param>
        /// <param name="unescape">Whether the parsed values are unescaped.</param>
        /// <param name="args">The parsed array</param>
        /// <returns>
        /// Returns true if the input array value provider is successfully parsed; otherwise false.
        /// </returns>
        public bool TryParse(string rawValue, bool unescape, out string[] args)
        {
            // The pattern is not anchored and can match an empty string, so Match almost always
            // succeeds and may cover only a prefix of the input.
            var match = this.Regex.Match(rawValue);

            if (match.Success)
            {
                var values =
                    match.Groups[ValueGroupName].Captures.Cast<Capture>()
                        .Select(i => i.Value);

                args = unescape ? values.Select(Unescape).ToArray() : values.ToArray();

                return true;
            }

            args = null;

            return false;
        }


        public static string Escape(string value)
        {
            // Needs-quotation is computed before the substitutions, so null and empty inputs are
            // quoted. Null becomes "\"null\"", which Unescape still maps back to null.
            var needsQuotation = NeedsQuotation(value);

            if (value != null)
            {
                if (value.Contains(EscapeChar))
                {
                    // Each quote becomes backslash-quote. For example a"b becomes a\"b.
                    value = value.Replace(EscapeChar, EscapedEscapeSymbol);
                }
            }
            else
            {
                value = "null";
            }

            // at last values which contains: value separator and empty values (NullOrEmpty) must be quoted
            if (needsQuotation)
            {
                value = EscapeChar + value + EscapeChar;
            }

            return value;
        }

        /// <summary>
        /// Unescape values.
        /// </summary>
        public static string Unescape(string value)
        {
            if (value == null) { throw new ArgumentNullException("value"); }

            // remove escape by Quotes
            if (IsQuoted(value))
            {
                // Only one outer pair of quotes is removed. The quoted empty string "\"\"" becomes
                // "".
                value = value.Substring(1, value.Length - 2);
            }

            // The check runs after the quotes are removed, so both null and "null" read back as
            // null. A literal string "null" therefore cannot round-trip.
            var isNull = value == "null" || value == "NULL";

            if (isNull)
            {
                return null;
            }

            // only if isn't null unescape escape chars (quotes)
            if (value.Contains(EscapedEscapeSymbol))
            {
                value = value.Replace(EscapedEscapeSymbol, EscapeChar);
            }

            return value;
        }

        private static bool IsQuoted(string value)
        {
            return
                value != null &&
                value.Length >= 2 &&
                value.StartsWith(EscapeChar) &&
                value.EndsWith(EscapeChar);
        }

        private static bool NeedsQuotation(string value)
        {
            return string.IsNullOrEmpty(value) || value.IndexOfAny(ArrayValueSeparator.ToCharArray()) != -1;
        }

        private static Regex CreateRegex()
        {
            // a value is "escaped_value" | unescaped_value
            var valueExpression = string.Format(@"(?<value>{0}(?:[^{0}]|(?<=\\).)+{0}|{1}*)", "\"", NonSpecialChar);
            // The "arg" group wraps the whole comma list, and each item is captured under "value".
            var pattern = string.Format(@"(?<arg>({0}(?:{1}{0})*)?)", valueExpression, ArrayValueSeparator);

            return new Regex(pattern);
        }
    }
}
