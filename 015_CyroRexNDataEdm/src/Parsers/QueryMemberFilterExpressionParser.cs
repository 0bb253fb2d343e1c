/*
 * Parses and escapes the text form of query filter operations, where operations are separated by
 * ';', an operation name is followed by ':' and its arguments, arguments are separated by ':', and
 * an argument can hold a comma-separated list of values. For example, "between:1:10;in:a,b" yields
 * operation "between" with arguments "1" and "10", and operation "in" with the single argument
 * "a,b". Escape and Unescape use double quotes so that values containing separators survive this
 * grammar. ParseArrayArgument later splits one argument into its values with the same value rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CyroRex.NData.Extensions;

namespace CyroRex.NData.Edm.Parsers
{
    /// <summary>
    /// Provides parsing services for query filter serialization.
    /// </summary>
    public class QueryMemberFilterExpressionParser
    {
        const string opGroupName = "op";
        const string argGroupName = "arg";
        const string argsGroupName = "args";
        const string valueGroupName = "value";

        /// <summary>
        /// Shares its character with opArgSeparator: the first ':' after a name ends the name, and
        /// later ones separate arguments.
        /// </summary>
        const char argsSeparator = ':';
        const char opArgSeparator = ':';
        const char arrayValueSeparator = ',';
        const char opExpressionSeparator = ';';
        const string escapedEscapeSymbol = "\\\"";
        const char escapeChar = '\"';
        /// <summary>
        /// Any of these three characters ends an unquoted name or value, which is why Escape quotes
        /// values that contain them.
        /// </summary>
        const string specialChars = ",:;";
        const string nonSpecialChar = "[^" + specialChars + "]";

        /// <summary>
        /// Cached char array so NeedsQuotation does not rebuild it on every call.
        /// </summary>
        static readonly char[] specialCharsArray;


        private static readonly Regex argRegex;
        private static readonly Regex regex;

        static QueryMemberFilterExpressionParser()
        {
            specialCharsArray = specialChars.ToCharArray();

            var opPattern = $"(?<{opGroupName}>{nonSpecialChar}*)";
            var argumentPattern = GetArgRegexPattern();

            var argsPattern = $"(?<{argsGroupName}>{argumentPattern}(?:{argsSeparator}{argumentPattern})*)?";
            var opExpressionPattern = $"{opPattern}{opArgSeparator}{argsPattern}";

            var pattern = $"^(?:(?:{opExpressionPattern})(?:{opExpressionSeparator}{opExpressionPattern})*)?$";

            // argRegex is the same pattern used for each argument inside the full expression, so a
            // standalone argument splits into values exactly as it did during expression parsing.
            argRegex = new Regex(GetArgRegexPattern());
            regex = new Regex(pattern);
        }

        /// <summary>
        /// An empty input matches with no operations and returns true with an empty list; a name
        /// without ':' makes the match fail and returns false.
        /// </summary>
        public static bool TryParse(StringValueProviderResult input, out IEnumerable<QueryModelFilterOperationParseResult> results)
        {
            var match = regex.Match(input.Value);
            if (match.Success)
            {
                var filterResults = new List<QueryModelFilterOperationParseResult>();

                // Arg captures from all operations land in one flat collection, so they are later
                // assigned to operations by position.
                var opValues = match.Groups[opGroupName].Captures.Cast<Capture>().ToArray();
                var argValues = match.Groups[argGroupName].Captures.Cast<Capture>().ToArray();
                var argGroupValues = match.Groups[argsGroupName].Captures.Cast<Capture>().ToArray();

                for (int opIndex = 0; opIndex < opValues.Length; opIndex++)
                {
                    var opCapture = opValues[opIndex];
                    // Pairing by index works because the args pattern can match an empty string,
                    // so even "eq:" produces one, empty, args capture for its operation.
                    var opArgsCapture = argGroupValues[opIndex];

                    // Keeps only the arguments whose start lies inside this operation's args span;
                    // an empty argument at the very end of a span starts at its end index and is
                    // excluded, so "eq:" yields zero arguments.
                    var argsLevelArgValues =
                        argValues
                        .Where(x => x.Index >= opArgsCapture.Index && x.Index < opArgsCapture.Index + opArgsCapture.Length)
                        .ToArray();

                    List<QueryModelFilterOperationArgument> args = new List<QueryModelFilterOperationArgument>();

                    for (int argGroupIndex = 0; argGroupIndex < argsLevelArgValues.Length; argGroupIndex++)
                    {
                        var opArgCapture = argsLevelArgValues[argGroupIndex];

                        // The raw text is kept still quoted and escaped; the argument unescapes it
                        // when it is converted.
                        var argument = new QueryModelFilterOperationArgument(opArgCapture.Value, input.Culture, input.Converter);
                        args.Add(argument);
                    }

                    var opArgs = new QueryModelFilterOperationArguments(args);
                    var op = new QueryModelFilterOperationParseResult(opCapture.Value, opArgs);

                    filterResults.Add(op);
                }

                results = filterResults;

                return true;
            }

            results = null;
            return false;
        }

        public static string Escape(string value)
        {
            // Quoting is decided on the original value, before quotes are escaped; for example,
            // a,b becomes "a,b" and an empty string becomes "".
            var needsQuotation = NeedsQuotation(value);

            if (value != null)
            {
                if (value.Contains(escapeChar))
                {
                    value = value.Replace(escapeChar.ToString(), escapedEscapeSymbol);
                }
            }
            else
            {
                // Because null also needs quotation, it is written as "null" inside quotes, which
                // Unescape turns back into null.
                value = "null";
            }

            // at last values which contains: argument separator and empty values (NullOrEmpty) must be quoted
            if (needsQuotation)
            {
                value = $"{escapeChar}{value}{escapeChar}";
            }

            return value;
        }

        public static string Unescape(string value)
        {
            if (value == null) { throw new ArgumentNullException(nameof(value)); }

            // remove escape by Quotes
            if (IsQuoted(value))
            {
                // Strips exactly one pair of surrounding quotes.
                value = value.Substring(1, value.Length - 2);
            }

            // Only these two spellings map to null, and the check runs after the quotes are
            // removed.
            var isNull = value == "null" || value == "NULL";

            if (isNull)
            {
                return null;
            }

            // only if isn't null unescape escape chars (quotes)
            if (value.Contains(escapedEscapeSymbol))
            {
                value = value.Replace(escapedEscapeSymbol, escapeChar.ToString());
            }

            return value;
        }

        public static string[] ParseArrayArgument(string rawValue)
        {
            return ParseArrayArgument(rawValue, true);
        }

        public static string[] ParseArrayArgument(string rawValue, bool unescape)
        {
            // The pattern can match an empty string at the start, and it consumes values from the
            // start until it reaches a character it cannot place. For example, 1,"a,b" gives the
            // values 1 and "a,b" in quotes.
            var match = argRegex.Match(rawValue);

            if (!match.Success)
            {
                throw new FormatException("Invalid format.");
            }

            var values =
                match
                    .Groups[valueGroupName].Captures
                    .Cast<Capture>()
                    .Select(i => i.Value);

            return unescape ? values.Select(Unescape).ToArray() : values.ToArray();
        }

        /// <summary>
        /// Null, empty, or any separator character requires quotes.
        /// </summary>
        private static bool NeedsQuotation(string value)
        {
            return string.IsNullOrEmpty(value) || value.IndexOfAny(specialCharsArray) != -1;
        }

        private static bool IsQuoted(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            int length = value.Length;

            // The length check keeps a lone quote character from being read as an empty quoted
            // pair.
            return length >= 2 && value[0] == escapeChar && value[length - 1] == escapeChar;
        }

        private static string GetArgRegexPattern()
        {
            // a value is "escaped_value" | unescaped_value
            var valueExpression = $@"(?<{valueGroupName}>""(?:[^""]|(?<=\\).)+""|{nonSpecialChar}*)";
            // The arg group spans the whole comma list, while the value group captures each item.
            var pattern = $"(?<{argGroupName}>({valueExpression}(?:{arrayValueSeparator}{valueExpression})*)?)";

            return pattern;
        }
    }
}
