namespace WellaLio.Infrastructure.Printing.Configuration
{
    /// <summary>
    /// Specifies standard paper sizes for PDF file generation.
    /// </summary>
    public enum PdfPageSize
    {
        /// <summary>
        /// A4 page size, which measures 210 mm by 297 mm.
        /// </summary>
        A4,

        /// <summary>
        /// A5 page size, which measures 148 mm by 210 mm.
        /// </summary>
        A5,
    }
}
