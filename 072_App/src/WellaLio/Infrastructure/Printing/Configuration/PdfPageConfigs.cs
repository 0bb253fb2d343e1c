/*
 * PDF page size and orientation choices; A4 and Portrait are the zero defaults.
 */
namespace WellaLio.Infrastructure.Printing.Configuration;

public enum PdfPageSize
{
    A4,
    A5,
}

public enum PdfPageOrientation
{
    Portrait,
    Landscape,
}
