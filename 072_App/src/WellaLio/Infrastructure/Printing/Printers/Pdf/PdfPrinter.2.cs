/*
 * Renders print jobs to PDF files instead of paper. The PrinterBase plan methods build each job
 * with a PdfPrintJob formatter, and every override here wraps the result in PdfPrintResult, which
 * fixes the output path. Building the document yields a PdfDocument2 that carries that path, so
 * ExecuteAsync and PrintToFile can save it through SaveAs. Receipt files are named from the cash
 * register code, issue date and receipt number, while request and text printouts are named by the
 * local time. For receipts printed with a PdfPrintJob, receipt values are also written into the
 * PDF's title and info entries.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using App.Receipts.Printing;
using Microsoft.Extensions.Logging;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using WellaLio.Infrastructure.Printing.Configuration;

namespace WellaLio.Infrastructure.Printing.Printers.Pdf
{
    public sealed class PdfPrinter : PrinterBase, IPrinter
    {
        /// <summary>
        /// Culture handed to every PdfPrintJob; file names do not use it.
        /// </summary>
        private readonly CultureInfo cultureInfo;
        private readonly PdfPageLayout pageLayout;
        private readonly ILogger logger;
        /// <summary>
        /// When empty, files are written relative to the process's current directory, because
        /// Path.Combine with an empty first part returns the name unchanged.
        /// </summary>
        private readonly string outputDirectory;

        public PdfPrinter(CultureInfo cultureInfo, PdfPrinterSettings settings, ILogger logger)
            : base(settings)
        {
            this.cultureInfo = cultureInfo ?? throw new ArgumentNullException(nameof(cultureInfo));
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            outputDirectory = settings.OutputDirectory ?? string.Empty;
            if (outputDirectory != string.Empty)
            {
                // CreateDirectory also succeeds when the directory already exists, so building a
                // second printer with the same settings does not fail.
                Directory.CreateDirectory(outputDirectory);
            }

            // Computed once from the settings and shared by every job this printer creates.
            pageLayout = PdfPageLayout.Create(settings);
        }

        #region IPrinter

        public override Task<PrinterStatus> GetStatusAsync(CancellationToken cancellationToken)
        {
            // Always Ok, because there is no device to query.
            return Task.FromResult(PrinterStatus.Ok);
        }

        public override Task OpenDrawerAsync(DrawerPin? pin, CancellationToken cancellationToken)
        {
            throw new NotSupportedException("open cash drawer not supported for pdf printer");
        }

        #endregion

        #region Overrides

        internal override ITextPrinter CreateFormatter(PrintingOptions options)
        {
            // Creates a new PdfPrintJob on each call; the options have no effect on PDF output.
            return new PdfPrintJob(cultureInfo, pageLayout);
        }

        internal override PrintJob CreateReceiptCopyPlan(PrintJob2<ReceiptPrintContext> context)
        {
            // Only a PdfPrintJob can take title and info entries; with any other formatter the
            // receipt is planned without them.
            if (context.Formatter is PdfPrintJob forPdf)
            {
                AppendFooterData(context.Context, forPdf);
            }

#pragma warning disable CA2000 // Dispose objects before losing scope
            // The base plan carries no file path, and wrapping it ties the built document to its
            // output file.
            var job = base.CreateReceiptCopyPlan(context);
#pragma warning restore CA2000 // Dispose objects before losing scope

            // Example: code A and receipt number 7 give outputDirectory/A_<14-digit issue
            // timestamp>_7.pdf.
            var fileName = CreateReceiptFileName(context.Context);
            return new PdfPrintResult(job, fileName);
        }

        internal override PrintJob CreateReceiptCopyPlan(PrintJob2<ReceiptCopyPrintContext> context)
        {
#pragma warning disable CA2000 // Dispose objects before losing scope
            var job = base.CreateReceiptCopyPlan(context);
#pragma warning restore CA2000 // Dispose objects before losing scope

            // Uses the same pattern as an original receipt with a Copy_ prefix, so a copy never
            // lands on the original's file.
            var fileName = CreateReceiptFileName(context.Context);
            return new PdfPrintResult(job, fileName);
        }

        internal override PrintJob CreateReceiptCopyPlan(PrintJob2<RequestsPrintContext> context)
        {
#pragma warning disable CA2000 // Dispose objects before losing scope
            var job = base.CreateReceiptCopyPlan(context);
#pragma warning restore CA2000 // Dispose objects before losing scope

            // Uses local time to the second, i.e. Requests_ followed by 14 digits. Two request
            // printouts in the same second get the same path, and SaveAs overwrites the earlier
            // file.
            var now = DateTime.Now;
            var fileName = $"Requests_{now.ToString("yyyyMMddHHmmss")}";
            fileName = CreateFileName(fileName);
            return new PdfPrintResult(job, fileName);
        }

        internal override PrintJob CreateReceiptCopyPlan(PrintJob2<NonfiscalReceiptPrintContext> context)
        {
#pragma warning disable CA2000 // Dispose objects before losing scope
            var job = base.CreateReceiptCopyPlan(context);
#pragma warning restore CA2000 // Dispose objects before losing scope

            var now = DateTime.Now;
            // Text printouts are named by the timestamp alone, with no prefix.
            var fileName = now.ToString("yyyyMMddHHmmss");
            fileName = CreateFileName(fileName);
            return new PdfPrintResult(job, fileName);
        }

        internal override Task ExecuteAsync(PrintDocument document, CancellationToken token)
        {
            // Documents arriving here must have been built from one of the plans above, or this
            // cast throws InvalidCastException. Saving is synchronous and the token is not
            // observed.
            var filePath = ((PdfDocument2)document).FilePath();
            SaveAs(filePath, document);
            return Task.CompletedTask;
        }

        #endregion

        /// <summary>
        /// Follows the same path as receipt printing (formatter, footer data, file name) but saves
        /// at once and returns the file path instead of going through ExecuteAsync.
        /// </summary>
        public string PrintToFile(ReceiptPrintContext printContext, PrintingOptions options)
        {
            if (printContext == null)
            {
                throw new ArgumentNullException(nameof(printContext));
            }

            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }

#pragma warning disable CA2000 // Dispose objects before losing scope
            var formatter = CreateFormatter(options);
            var context = new PrintJob2<ReceiptPrintContext>(printContext, Settings, formatter);
            var document = CreateReceiptCopyPlan(context).BuildDocument();
#pragma warning restore CA2000 // Dispose objects before losing scope

            var filePath = ((PdfDocument2)document).FilePath();
            SaveAs(filePath, document);
            return filePath;
        }

        private static void AppendFooterData(ReceiptPrintContext printContext, PdfPrintJob printJob)
        {
            if (printContext == null)
            {
                throw new ArgumentNullException(nameof(printContext));
            }

            if (printJob == null)
            {
                throw new ArgumentNullException(nameof(printJob));
            }

            // The receipt number and amount are always written; every other entry is added only
            // when its value is present.
            var receipt = printContext.Request.Data;
            var receiptId = receipt.ReceiptNumber.ToString();

            // The receipt number is used both as the title suffix and as the OFF-LINE_RC entry.
            printJob.SetTitle("OFF-LINE_ID: " + receiptId);
            printJob.SetInfo("F_SUM", receipt.Amount.ToString());
            // The e in the format is not a .NET date specifier and is copied into the text as a
            // literal.
            printJob.SetInfo("FIK_DATE_TIME", receipt.CreateDate.ToString("dd.MM.yyyy - HH:mm:ss e"));
            printJob.SetInfo("OFF-LINE_RC", receiptId);
            // Result can be null; its ReceiptData.Id is added only when it is set.
            if (printContext.Result != null)
            {
                printJob.SetInfo("REAL_RC", (string)printContext.Result.ReceiptData.Id);
            }

            if (receipt.InvoiceNumber != null)
            {
                printJob.SetInfo("VAR_SYM", receipt.InvoiceNumber.ToString());
            }

            if (receipt.CashRegisterCode != null)
            {
                printJob.SetInfo("FIK_DIC_POP", receipt.CashRegisterCode.ToString());
            }

            if (receipt.DIC != null)
            {
                printJob.SetInfo("FIK_DIC_POV", receipt.DIC.ToString());
            }

            if (receipt.ICDPH != null)
            {
                printJob.SetInfo("FIK_IC_DPH", receipt.ICDPH.ToString());
            }

            if (receipt.ICO != null)
            {
                printJob.SetInfo("FIK_ICO", receipt.ICO.ToString());
            }

            if (receipt.Customer != null)
            {
                printJob.SetInfo("TUZEMSKY_ODBER", receipt.Customer.Id.ToString());
                printJob.SetInfo("DRUH_ODBERATELA", receipt.Customer.Type.ToString());
            }

            // The VAT and tax-free amounts are optional, and unset ones are left out rather than
            // written as empty entries.
            if (receipt.BasicVatAmount.HasValue)
            {
                printJob.SetInfo("DPH_1", receipt.BasicVatAmount.ToString());
            }

            if (receipt.ReducedVatAmount.HasValue)
            {
                printJob.SetInfo("DPH_2", receipt.ReducedVatAmount.ToString());
            }

            if (receipt.TaxFreeAmount.HasValue)
            {
                printJob.SetInfo("OSLOB_DPH", receipt.TaxFreeAmount.ToString());
            }
        }

        private string CreateReceiptFileName(ReceiptPrintContext printContext)
        {
            if (printContext == null)
            {
                throw new ArgumentNullException(nameof(printContext));
            }

            var receiptData = printContext.Request.Data;
            return CreateReceiptFileName(receiptData.CashRegisterCode, receiptData.IssueDate, receiptData.ReceiptNumber);
        }

        private string CreateReceiptFileName(ReceiptCopyPrintContext printContext)
        {
            if (printContext == null)
            {
                throw new ArgumentNullException(nameof(printContext));
            }

            var receiptData = printContext.Request.Data;
            return CreateReceiptFileName(receiptData.CashRegisterCode, receiptData.IssueDate, receiptData.ReceiptNumber, true);
        }

        private string CreateReceiptFileName(ORPCode cashRegisterCode, DateTimeOffset issueDate, ReceiptNumber receiptNumber, bool isReceiptCopy = false)
        {
            // The timestamp comes from the receipt's issue date, not the current time, so printing
            // the same receipt again reuses the same path.
            var fileName = (isReceiptCopy ? $"Copy_{cashRegisterCode}_{issueDate:yyyyMMddHHmmss}_{receiptNumber}" : $"{cashRegisterCode}_{issueDate:yyyyMMddHHmmss}_{receiptNumber}");
            return CreateFileName(fileName);
        }

        private string CreateFileName(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentException("File name cannot be empty", nameof(fileName));
            }

            // Appends .pdf and places the file under outputDirectory; for example, name R with
            // directory out gives out/R.pdf with the platform's separator.
            return Path.Combine(outputDirectory, fileName + ".pdf");
        }

        private void SaveAs(string filePath, PrintDocument document)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentException("File path cannot be empty", nameof(filePath));
            }

            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            logger.LogDebug("PDF saving to file.. {0}", filePath);
            // The StreamWriter only serves to open the file: append: false truncates any existing
            // file, the document writes straight to BaseStream, and disposing the writer closes
            // it.
            using (var writer = new StreamWriter(filePath, append: false))
            {
                var outputStream = writer.BaseStream;
                document.WriteTo(outputStream);
            }

            logger.LogDebug("PDF saved to file. {0}", filePath);
        }

        /// <summary>
        /// Wraps a base plan to add the output path without changing how the document is built.
        /// </summary>
        private class PdfPrintResult : PrintJob
        {
            private readonly string filePath;
            private readonly PrintJob job;

            public PdfPrintResult(PrintJob job, string filePath)
            {
                if (string.IsNullOrEmpty(filePath))
                {
                    throw new ArgumentException("File path cannot be empty.", nameof(filePath));
                }

                this.job = job ?? throw new ArgumentNullException(nameof(job));
                this.filePath = filePath;
            }

            public PrintDocument BuildDocument()
            {
                // The path travels with the document so ExecuteAsync can save it without working
                // out the name again.
                return new PdfDocument2(job.BuildDocument(), filePath);
            }
        }

        /// <summary>
        /// Passes writing through unchanged; FilePath() is its only addition.
        /// </summary>
        private class PdfDocument2 : PrintDocument
        {
            private readonly PrintDocument document;
            private readonly string filePath;

            public PdfDocument2(PrintDocument document, string filePath)
            {
                this.document = document;
                this.filePath = filePath;
            }

            public string FilePath() => filePath;

            public void WriteTo(Stream outputStream) => document.WriteTo(outputStream);
        }
    }
}
