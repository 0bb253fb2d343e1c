using System;
using WellaLio;
using PdfSharpCore;
using PdfSharpCore.Drawing;
using WellaLio.Configuration;

namespace Conversions;

/// <summary>
/// Maps the configured page size to the library's size. Only A4 and A5 are handled; any other value
/// throws.
/// </summary>
internal static class PageSizeExtensions
{
    public static PageSize ToPageSize(this PdfPageSize pdfPageSize)
    {
        return pdfPageSize switch
        {
            PdfPageSize.A4 => PageSize.A4,
            PdfPageSize.A5 => PageSize.A5,

            _ => throw new NotImplementedException($"{nameof(PdfPageSize)} {pdfPageSize} is not supported.")
        };
    }
}
