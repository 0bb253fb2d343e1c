/*
 * Maps the TextFormat flags onto two font style types: the ESC/POS FontStyle and PdfSharpCore's
 * XFontStyle. Each flag is tested on its own and OR-ed into an empty style, so any combination
 * maps member by member and flags not tested here are dropped.
 */
using WellaLio.Core.Printing;

using CyroRex.EscPos;

using PdfSharpCore.Drawing;

namespace App.Receipts.Printing
{
    internal static class FontStyleExtensions
    {
        // Methods
        public static FontStyle ToFontStyle(this TextFormat format)
        {
            // For example, Bold | Underlined gives Emphasized | Underline, and a format with none
            // of the four tested flags gives 0.
            FontStyle f = 0;
            if (format.HasFlag(TextFormat.Bold))
            {
                f |= FontStyle.Emphasized;
            }

            if (format.HasFlag(TextFormat.DoubleHeight))
            {
                f |= FontStyle.DoubleHeight;
            }

            if (format.HasFlag(TextFormat.DoubleWidth))
            {
                f |= FontStyle.DoubleWidth;
            }

            if (format.HasFlag(TextFormat.Underlined))
            {
                f |= FontStyle.Underline;
            }

            return f;
        }

        public static bool IsDoubleHeight(this TextFormat format)
        {
            return format.HasFlag(TextFormat.DoubleHeight);
        }

        public static bool IsDoubleWidth(this TextFormat format)
        {
            return format.HasFlag(TextFormat.DoubleWidth);
        }

        public static XFontStyle ToXFontStyle(this TextFormat format)
        {
            // Only Bold and Underline are mapped here; the double-size flags have no counterpart
            // in this mapping, and IsDoubleHeight and IsDoubleWidth report them separately.
            XFontStyle f = 0;
            if (format.HasFlag(TextFormat.Bold))
            {
                f |= XFontStyle.Bold;
            }

            if (format.HasFlag(TextFormat.Underlined))
            {
                f |= XFontStyle.Underline;
            }

            return f;
        }
    }
}
