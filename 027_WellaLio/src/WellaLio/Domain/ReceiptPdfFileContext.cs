/*
 * Builds a receipt file context by printing the receipt to a PDF file. It then records the path
 * the printer returns together with the "application/pdf" content type.
 */
using System;
using WellaLio.Core.Printing;
using WellaLio.Infrastructure.Printing.Printers.Email;
using WellaLio.Infrastructure.Printing.Printers.Pdf;

namespace WellaLio.Domain
{
    internal sealed class ReceiptPdfFileContext : ReceiptFileContext
    {
        /// <summary>
        /// Private, so instances come only from Create, after the printer has returned the file
        /// path.
        /// </summary>
        private ReceiptPdfFileContext(ReceiptPrintContext receiptPrintContext, string fileName)
            : base(receiptPrintContext, fileName, "application/pdf")
        {
        }

        internal static ReceiptPdfFileContext Create(PdfPrinter printer, ReceiptPrintContext receiptPrintContext, PrintingOptions options)
        {
            if (printer is null)
                throw new ArgumentNullException(nameof(printer));

            string filePath = printer.PrintToFile(receiptPrintContext);

            return new ReceiptPdfFileContext(receiptPrintContext, filePath);
        }
    }
}
