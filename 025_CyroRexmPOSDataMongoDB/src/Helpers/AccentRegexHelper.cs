/*
 * Turns text into a regex pattern in which each character that has accented variants becomes a
 * bracket class. Example: "é" becomes a class starting with "e" and listing every character that
 * deburrs to e, so plain and accented spellings both match. Characters without variants are copied
 * unchanged.
 */
using System;
using System.Linq;
using System.Text;

namespace CyroRex.mPOS.Data.MongoDB.Helpers
{
    internal static class AccentRegexHelper
    {
        private static readonly AccentCharMap accentCharMap = new AccentCharMap();

        public static string CreatePattern(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException(nameof(text));
            }

            var sb = new StringBuilder();
            // Walks the text one UTF-16 char at a time, because TryGetAccentChars accepts only
            // single-character strings.
            foreach (var c in text)
            {
                var textChar = c.ToString();
                if (accentCharMap.TryGetAccentChars(textChar, out var accentChars))
                {
                    sb.Append("[" + string.Join(string.Empty, accentChars) + "]");
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
