using System;
using WellaLio;
using PdfSharpCore;
using WellaLio.Configuration;

namespace Conversions;

/// <summary>
/// Maps the configured PDF orientation to the PDF library's orientation. Any other value, such as
/// an undefined cast integer, throws with that value in the message.
/// </summary>
internal static class PageOrientationExtensions
{
    public static PageOrientation ToPageOrientation(this PdfPageOrientation pdfPageOrientation)
    {
        return pdfPageOrientation switch
        {
            PdfPageOrientation.Portrait => PageOrientation.Portrait,
            PdfPageOrientation.Landscape => PageOrientation.Landscape,

            _ => throw new NotImplementedException($"{nameof(PdfPageOrientation)} {pdfPageOrientation} is not supported.")
        };
    }
}
