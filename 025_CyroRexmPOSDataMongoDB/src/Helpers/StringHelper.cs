/*
 * Strips diacritics by decomposing the text into normalization form D and dropping every
 * non-spacing mark, e.g. "Ångström" becomes "Angstrom". The result is not recomposed, and text
 * made only of marks yields an empty string.
 */
using System;
using System.Globalization;
using System.Text;

namespace CyroRex.mPOS.Data.MongoDB.Helpers
{
    internal static class StringHelper
    {
        internal static string Deburr(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException(nameof(text));
            }

            var normalizedString = text.Normalize(NormalizationForm.FormD);
            var stringBuilder = new StringBuilder();

            for (int i = 0, n = normalizedString.Length; i < n; i++)
            {
                var ch = normalizedString[i];
                if (CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark)
                {
                    stringBuilder.Append(ch);
                }
            }

            return stringBuilder.ToString();
        }
    }
}
