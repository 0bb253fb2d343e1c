/*
 * Groups the POS, PDF and email printer configurations with a receipt-id-barcode flag shared by
 * all three. The copy constructor builds an independent copy of each section through that
 * section's own copy constructor. Each Get method creates a fresh settings object and writes the
 * shared flag through BindTo, which accepts it as a PrinterSettings. It then lets the matching
 * section fill in its own values.
 */
using System;

using PrintingSettings = WellaLio.Infrastructure.Printing.Configuration;

namespace WellaLio.Configuration
{
    public sealed record PrintersConfiguration
    {
        public PrintersConfiguration()
        {
            Pos = new PosPrinterConfiguration();
            Pdf = new PdfPrinterConfiguration();
            Email = new EmailPrinterConfiguration();
        }

        public PrintersConfiguration(PrintersConfiguration configuration)
        {
            if (configuration is null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            Pos = new PosPrinterConfiguration(configuration.Pos);
            Pdf = new PdfPrinterConfiguration(configuration.Pdf);
            Email = new EmailPrinterConfiguration(configuration.Email);
            PrintReceiptIdBarcode = configuration.PrintReceiptIdBarcode;
        }

        public PosPrinterConfiguration Pos { get; set; }
        public PdfPrinterConfiguration Pdf { get; set; }
        public EmailPrinterConfiguration Email { get; set; }
        public bool PrintReceiptIdBarcode { get; set; }

        /// <summary>
        /// Writes only the shared flag; section-specific values come from the Pos, Pdf or Email
        /// BindTo calls.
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
        /// A new settings object on each call means callers never share mutable state; Pos must be
        /// non-null.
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
