using WellaLio.Infrastructure.Printing;

namespace WellaLio.Infrastructure.Printing.Configuration
{
    /// <summary>
    /// Represents options for PDF printing.
    /// </summary>
    public sealed class PdfPrinterSettings : PrinterSettings
    {
        /// <summary>
        /// Gets or sets the PDF orientation.
        /// </summary>
        public PdfPageOrientation? PageOrientation { get; set; }

        /// <summary>
        /// Gets or sets the PDF page size.
        /// </summary>
        public PdfPageSize? PageSize { get; set; }

        /// <summary>
        /// Gets or sets the directory where PDFs being generated will be stored.
        /// </summary>
        public string OutputDirectory { get; set; } = null!;
    }
}
