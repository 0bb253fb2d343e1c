/*
 * Pairs a printer name with the printing options used for a receipt print. The constructor rejects
 * a null name and replaces null options with an empty PrintingOptions, so both properties are
 * never null. The factories fix the printer: POS options may be omitted, PDF takes none, and email
 * requires options.
 */
using System;

namespace WellaLio.Core.Printing
{
    public sealed class RegisterReceiptPrintContext
    {
        public PrinterName PrinterName { get; }
        public PrintingOptions Options { get; }

        public RegisterReceiptPrintContext(PrinterName printerName) : this(printerName, null)
        {
        }

        public RegisterReceiptPrintContext(PrinterName printerName, PrintingOptions options)
        {
            PrinterName = printerName ?? throw new ArgumentNullException(nameof(printerName));
            Options = options ?? new PrintingOptions();
        }

        public static RegisterReceiptPrintContext CreatePos(PosPrintingOptions options = null)
        {
            return new RegisterReceiptPrintContext(PrinterName.Pos, options);
        }

        public static RegisterReceiptPrintContext CreatePdf()
        {
            return new RegisterReceiptPrintContext(PrinterName.Pdf);
        }

        public static RegisterReceiptPrintContext CreateEmail(EmailPrintingOptions options)
        {
            // Unlike the POS factory, email options must be given, because the constructor would
            // otherwise substitute empty options.
            if (options is null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            return new RegisterReceiptPrintContext(PrinterName.Email, options);
        }
    }
}
