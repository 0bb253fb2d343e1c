/*
 * Builds the MongoDB regex for a free-text search. Quoted text is kept as one phrase; otherwise
 * each space-separated word becomes a keyword. Each keyword is escaped and optionally widened for
 * accents, and when there are several keywords all of them must match.
 */
using MongoDB.Bson;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace CyroRex.mPOS.Data.MongoDB.Helpers
{
    internal static class BsonRegularExpressionFactory
    {
        public static BsonRegularExpression Search(string text, SearchOptions options)
        {
            if (text == null)
            {
                throw new ArgumentNullException(nameof(text));
            }
            if (text.Length == 0)
            {
                throw new ArgumentException("Value can not be empty.", nameof(text));
            }

            string[] keywords;
            var flags = string.Empty;

            if (text.Length > 2 && text.StartsWith("\"") && text.EndsWith("\""))
            {
                keywords = new[] { text.Substring(1, text.Length - 2) };
            }
            else
            {
                keywords = text.Split(' ');
            }
            keywords = keywords.Select(Regex.Escape).ToArray();

            if (options.HasFlag(SearchOptions.IgnoreCase))
            {
                flags += "i";
            }
            if (options.HasFlag(SearchOptions.IgnoreDiacritics))
            {
                keywords = keywords.Select(AccentRegexHelper.CreatePattern).ToArray();
            }

            // Two or more keywords, e.g. red and wine, give (?=.*\bred\b)(?=.*\bwine\b).+, so both
            // must appear as whole words in any order. A lone keyword or phrase is matched as a
            // plain substring.
            var regex = keywords.Length > 1 ? RegexHelper.CreateMatchAllPattern(keywords) : keywords[0];

            return new BsonRegularExpression(regex, flags);
        }
    }
}
