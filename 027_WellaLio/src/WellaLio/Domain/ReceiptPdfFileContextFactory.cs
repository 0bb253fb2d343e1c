/*
 * Adapts one PdfPrinter to IReceiptFileContextFactory, so each Create call prints one receipt to
 * PDF through ReceiptPdfFileContext.Create.
 */
using System;
using WellaLio.Core.Printing;
using WellaLio.Infrastructure.Printing.Printers.Email;
using WellaLio.Infrastructure.Printing.Printers.Pdf;

namespace WellaLio.Domain
{
    internal sealed class ReceiptPdfFileContextFactory : IReceiptFileContextFactory
    {
        private readonly PdfPrinter pdfPrinter;

        public ReceiptPdfFileContextFactory(PdfPrinter pdfPrinter)
        {
            // A null printer fails here, at construction, rather than on the first Create.
            this.pdfPrinter = pdfPrinter ?? throw new ArgumentNullException(nameof(pdfPrinter));
        }

        public ReceiptPdfFileContext Create(ReceiptPrintContext printContext, PrintingOptions options)
        {
            return ReceiptPdfFileContext.Create(pdfPrinter, printContext, options);
        }

        /// <summary>
        /// Callers holding the interface get the base ReceiptFileContext; callers holding this
        /// class get the PDF type from the public overload.
        /// </summary>
        ReceiptFileContext IReceiptFileContextFactory.Create(ReceiptPrintContext printContext, PrintingOptions options)
        {
            return Create(printContext, options);
        }
    }
}
