using System;

using PrintingSettings = WellaLio.Infrastructure.Printing.Configuration;

namespace WellaLio.Configuration
{
    /// <summary>
    /// Holds one configuration per printer kind plus the options shared by all of them.
    /// </summary>
    public sealed class PrintersConfiguration
    {
        public PrintersConfiguration()
        {
            Pos = new PosPrinterConfiguration();
            Pdf = new PdfPrinterConfiguration();
            Email = new EmailPrinterConfiguration();
        }

        public PosPrinterConfiguration Pos { get; }
        public PdfPrinterConfiguration Pdf { get; }
        public EmailPrinterConfiguration Email { get; }
        public bool PrintReceiptIdBarcode { get; set; }

        /// <summary>
        /// Writes only the shared options. Each Get method calls this before the printer-specific
        /// BindTo.
        /// </summary>
        internal void BindTo(PrintingSettings.PrinterSettings settings)
        {
            if (settings is null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            settings.PrintReceiptIdBarcode = PrintReceiptIdBarcode;
        }

        /// <summary>
        /// Returns a new settings object on each call, so later configuration changes do not reach
        /// settings already returned.
        /// </summary>
        internal PrintingSettings.PosPrinterSettings GetPosPrinterSettings()
        {
            var settings = new PrintingSettings.PosPrinterSettings();
            BindTo(settings);
            Pos.BindTo(settings);
            return settings;
        }

        internal PrintingSettings.PdfPrinterSettings GetPdfPrinterSettings()
        {
            var settings = new PrintingSettings.PdfPrinterSettings();
            BindTo(settings);
            Pdf.BindTo(settings);
            return settings;
        }

        internal PrintingSettings.EmailPrinterSettings GetEmailPrinterConfiguration()
        {
            var settings = new PrintingSettings.EmailPrinterSettings();
            BindTo(settings);
            Email.BindTo(settings);
            return settings;
        }
    }
}
