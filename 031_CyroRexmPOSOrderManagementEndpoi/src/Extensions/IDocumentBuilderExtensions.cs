/*
 * Composite-format helpers that format a string with the builder's FormatProvider and hand the
 * result to AddText as one piece of text.
 */
using System;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.Extensions
{
    using TextAlignment = Models.TextAlignment;
    using TextFormat = Models.TextFormat;

    internal static class IDocumentBuilderExtensions
    {
        public static void AddTextFormat(this IDocumentBuilder self, string textFormat, params object[] args)
        {
            // Passes null format and alignment straight through to AddText.
            AddTextFormat(self, null, null, textFormat, args);
        }

        public static void AddTextFormat(this IDocumentBuilder self, TextFormat? format, TextAlignment? alignment, string textFormat, params object[] args)
        {
            if (self is null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if (textFormat is null)
            {
                throw new ArgumentNullException(nameof(textFormat));
            }

            // Number placeholders such as {0:G29} follow the builder's culture. A placeholder
            // index past the end of args makes string.Format throw FormatException.
            var text = string.Format(self.FormatProvider, textFormat, args);
            self.AddText(text, format, alignment);
        }
    }
}
