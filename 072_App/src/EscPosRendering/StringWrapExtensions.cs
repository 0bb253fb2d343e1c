/*
 * Word-wraps and justifies text for fixed-width receipt lines. WrapLines drops one trailing line
 * terminator, splits on both terminator strings, and wraps each line. WrapLine packs space- or
 * tab-separated words into lines of at most the column count, splitting words longer than a line
 * across several lines. JustifyLastLine builds on WrapLines to right-align a second value on the
 * last wrapped line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace EscPosRendering
{
    using App.Resources;

    internal static class StringWrapExtensions
    {
        public static string Truncate(this string text, uint length)
        {
            return text.Substring(0, Math.Min(text.Length, (int)length));
        }

        public static string[] JustifyLastLine(this string left, uint width, char separator, string right)
        {
            if (left == null)
                throw new ArgumentNullException(StringTable.GetString48());
            if (width == 0)
                throw new ArgumentOutOfRangeException(StringTable.GetString72());
            if (right == null)
                throw new ArgumentNullException(StringTable.GetString48());

            var length      = right.Length;
            var lines       = left.WrapLines(width).ToList();
            var target_line    = lines.Last();
            // Space left on the last line after one column is reserved. For example, width 20 and
            // last line "Total" give 20-5-1=14. A 5-character right value fits, so 9 separators,
            // the joiner and the value are appended.
            var available = width - target_line.Length - 1;

            if (available >= length)
            {
                var border = new string(separator, (int)(available - length)) + StringTable.GetString63() + right;

                lines[lines.Count - 1] += border;
            }
            else
            {
                // When right does not fit, it is formatted through a format string built from
                // width and then wrapped onto new lines after the left text.
                var output  = string.Format(CultureInfo.InvariantCulture, string.Format(StringTable.GetString73(), width), right);
                var remaining = output.WrapLines(width);

                lines.AddRange(remaining);
            }

            return lines.ToArray();
        }

        public static string[] WrapLines(this string text, uint columns)
        {
            if (text == null)
                throw new ArgumentNullException(StringTable.GetString48());
            if (columns == 0)
                throw new ArgumentOutOfRangeException(StringTable.GetString72());

            // normalize line ending
            if (text.EndsWith(StringTable.GetString74(), StringComparison.Ordinal))
                text = text.Substring(0, text.Length - 2);
            else if (text.EndsWith(StringTable.GetString75(), StringComparison.Ordinal))
                text = text.Substring(0, text.Length - 1);

            // Dropping a trailing terminator first keeps a final line break from producing an
            // extra empty line. Terminators inside the text still split lines, and empty lines are
            // kept.
            var    lines    = text.Split(new[] { StringTable.GetString74(), StringTable.GetString75() }, StringSplitOptions.None);
            var result = new List<string>();

            foreach (var line in lines)
                result.AddRange(line.WrapLine(columns));

            return result.ToArray();
        }

        private static string[] WrapLine(this string text, uint columns)
        {
            if (text == null)
                throw new ArgumentNullException(StringTable.GetString48());
            if (columns <= 0)
                throw new ArgumentOutOfRangeException(StringTable.GetString72());

            if (text.Length <= columns)
                return new[] { text };

            var words = text.Split(new[] { ' ', '\t' });

            var result  = new List<string>();

            var                    current = string.Empty;

            foreach (var word in words)
            {
                if (current.Length == columns)
                {
                    result.Add(current);
                    current = StringTable.GetString34();
                }

                // The strict comparison requires the joined length to stay below columns. For
                // example, with columns 10, "hello" and "big" combine to 9 characters, but "world"
                // then starts a new line.
                var limit = current.Length + word.Length < columns;
                if (limit)
                    current += string.IsNullOrEmpty(current) ? word : StringTable.GetString63() + word;
                else if (word.Length <= columns)
                {
                    if (current.Length > 0)
                        result.Add(current);
                    current = word;
                }
                else
                {
                    // A word longer than a line is cut to fill the current line. With columns 4
                    // and an empty line, "abcdefghij" becomes "abcd" and "efgh", and "ij" stays as
                    // the current line.
                    var length = word.Length;
                    var index = 0;
                    while (index < word.Length)
                    {
                        var start = index;

                        var stringempty = current.Length == 0;
                        var nonemptyline = stringempty
                                     ? columns
                                     : columns - current.Length - 1;

                        var sectionLength = (int)Math.Min(length, nonemptyline);
                        var section       = word.Substring(start, sectionLength);

                        current += stringempty ? section : StringTable.GetString63() + section;
                        if (current.Length == columns)
                        {
                            result.Add(current);
                            current = StringTable.GetString34();
                        }

                        index  += sectionLength;
                        length -= sectionLength;
                    }
                }
            }

            // The last line is always added, even if it is empty.
            result.Add(current);

            return result.ToArray();
        }
    }

}
