/*
 * Settings for PDF printing, on top of the shared PrinterSettings: a nullable page orientation and
 * page size, and an output directory.
 */
using WellaLio.Core.Printing;

namespace WellaLio.Infrastructure.Printing.Configuration
{
    public sealed class PdfPrinterSettings : PrinterSettings
    {
        public PdfPageOrientation? PageOrientation { get; set; }

        public PdfPageSize? PageSize { get; set; }

        public string OutputDirectory { get; set; }
    }
}
