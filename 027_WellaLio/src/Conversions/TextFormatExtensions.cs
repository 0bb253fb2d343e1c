using WellaLio;
using PdfSharpCore.Drawing;
using WellaLio.Core.Printing;

namespace Conversions;

/// <summary>
/// Turns text format flags into a PDF font style, starting from regular. Bold and underline are
/// added independently, so both together give a bold underlined style, and any other flags are
/// ignored.
/// </summary>
internal static class TextFormatExtensions
{
    public static XFontStyle ToXFontStyle(this TextFormats textFormats)
    {
        var xFontStyle = XFontStyle.Regular;
        if (textFormats.HasFlag(TextFormats.Bold))
        {
            xFontStyle |= XFontStyle.Bold;
        }

        if (textFormats.HasFlag(TextFormats.Underlined))
        {
            xFontStyle |= XFontStyle.Underline;
        }

        return xFontStyle;
    }
}
