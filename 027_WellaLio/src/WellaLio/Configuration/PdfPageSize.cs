/*
 * PDF page size choices, limited to A4 and A5.
 */
namespace WellaLio.Configuration
{
    public enum PdfPageSize
    {
        A4,
        A5
    }
}
