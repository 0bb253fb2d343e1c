/*
 * Implements a printer that writes each request as a PDF file instead of driving a device. Each
 * print call builds a fresh ReceiptDocument from the shared page layout and culture, and wraps it
 * in a PrintJob with the general settings. It hands that job to a renderer or writer factory and
 * writes the resulting file to a path built from receipt data or the current time. The async
 * members run the same synchronous methods on the thread pool; status is reported as Ready, and
 * the cash drawer is not supported.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using App.Receipts.Printing;

using EscPosRendering;

using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using WellaLio.Infrastructure.Printing.Configuration;
using Protocol;

namespace WellaLio.Infrastructure.Printing.Printers.Pdf;

#pragma warning disable CA1812 //Avoid uninstantiated internal classes.

/// <summary>
/// PDF printer interface.
/// </summary>
public sealed class PdfPrinter: IPrinter
{
	private readonly PageLayout pageSettings;

	private readonly PrinterSettings generalSettings;

	private readonly CultureInfo formatProvider;

	private readonly string outputDirectory;

	private readonly PrinterName name;

	public PdfPrinter(PdfPrinterSettings settings, CultureInfo cultureInfo)
	{
		generalSettings = settings ?? throw new ArgumentNullException(nameof(settings));
		formatProvider = cultureInfo ?? throw new ArgumentNullException(nameof(cultureInfo));

		// A missing output directory becomes empty, so Path.Combine later yields a bare file name
		// relative to the working directory. The directory is created only when one is given, and
		// CreateDirectory leaves an existing one untouched.
		outputDirectory = settings.OutputDirectory ?? string.Empty;

		if (outputDirectory.Length > 0)
		{
			Directory.CreateDirectory(outputDirectory);
		}

		// Page size and orientation are resolved once here and shared by every document this
		// printer creates.
		this.pageSettings = PageLayout.FromSettings(settings);
		this.name = PrinterName.Pdf;
	}

	#region IPrinter

	public PrinterName Name => this.name;

	/// <summary>
	/// Reports success whenever PrintToFile returns; a failure surfaces as an exception rather than
	/// a false result, and the file path is discarded.
	/// </summary>
	public PrintResult PrintReceipt(ReceiptPrintContext printContext, PrintingOptions options)
	{
		PrintToFile(printContext);

		return new(true);
	}

	/// <summary>
	/// Receipt metadata is written into the document before the job is created; then the rendered
	/// file is saved and its full path returned. A null context throws ArgumentNullException from
	/// WriteReceipt.
	/// </summary>
	public string PrintToFile(ReceiptPrintContext printContext)
	{
		var pdfBuilder = new ReceiptDocument(formatProvider, pageSettings);

		pdfBuilder.WriteReceipt(printContext);

		var driver = new PrintJob<ReceiptPrintContext>(printContext, generalSettings, pdfBuilder);

		var document = ReceiptPrinterBase<PdfOutputFile>.Create(driver).CreateWriter();

		var fileName = BuildOutputFilePath(driver.Context);

		document.Write(fileName);

		return fileName;
	}

	public PrintResult PrintReceiptCopy(ReceiptCopyPrintContext printContext, PrintingOptions options)
	{
		if (printContext == null)
		{
			throw new ArgumentNullException(nameof(printContext));
		}

		if (options == null)
		{
			throw new ArgumentNullException(nameof(options));
		}

		// The copy path skips WriteReceipt, so the copy's PDF has no title or custom info entries,
		// and its file name ends in copy instead of 1.
		var pdfBuilder = new ReceiptDocument(formatProvider, pageSettings);

		var driver = new PrintJob<ReceiptCopyPrintContext>(printContext, generalSettings, pdfBuilder);

		var document = ReceiptPrinterBase<PdfOutputFile>.Create(driver).CreateWriter();

		var fileName = BuildOutputFilePath(printContext);

		document.Write(fileName);

		return new(true);
	}

	public PrintResult PrintRequests(RequestsPrintContext printContext, PrintingOptions options)
	{
		if (printContext == null)
		{
			throw new ArgumentNullException(nameof(printContext));
		}

		if (options == null)
		{
			throw new ArgumentNullException(nameof(options));
		}

		var pdfBuilder = new ReceiptDocument(formatProvider, pageSettings);

		// Request lists are named by local time alone, as Request - yyyy-MM-dd - HHmmss, so two
		// calls in the same second produce the same path.
		var writerFactory = RequestsPrintExtensions.CreateWriter<PdfOutputFile>(new PrintJob<RequestsPrintContext>(printContext, generalSettings, pdfBuilder));

		var fileName = BuildOutputFilePath();

		writerFactory.CreateWriter().Write(fileName);

		return new(true);
	}

	public PrintResult PrintText(NonfiscalReceiptPrintContext printContext, PrintingOptions options)
	{
		if (printContext == null)
		{
			throw new ArgumentNullException(nameof(printContext));
		}

		if (options == null)
		{
			throw new ArgumentNullException(nameof(options));
		}

		var pdfBuilder = new ReceiptDocument(formatProvider, pageSettings);

		var renderer = new DocumentRenderer<PdfOutputFile>(new PrintJob<NonfiscalReceiptPrintContext>(printContext, generalSettings, pdfBuilder));

		var document = renderer.CreateWriter();

		// Text printouts are named by the bare timestamp, with no prefix.
		var fileName = BuildTextOutputFilePath();

		document.Write(fileName);

		return new(true);
	}

	/// <summary>
	/// Nothing is checked; the returned task is already complete.
	/// </summary>
	public Task ThrowOnErrorAsync(CancellationToken cancellationToken)
	{
		return Task.CompletedTask;
	}
	#endregion IPrinter

	#region IPrinter Async

	Task<OpenDrawerResult> IPrinter.OpenDrawerAsync(DrawerPin? pin, CancellationToken _)
	{
		// Throws on the call itself rather than returning a faulted task.
		throw new NotSupportedException($"{nameof(IPrinter.OpenDrawerAsync)} is not supported by {nameof(PdfPrinter)}");
	}
	Task<PrinterStatus> IPrinter.GetStatusAsync(CancellationToken cancellationToken)
	{
		return Task.FromResult(PrinterStatus.Ready);
	}

	Task<PrintResult> IPrinter.PrintReceiptAsync(ReceiptPrintContext printContext, PrintingOptions options, CancellationToken cancellationToken)
	{
		// The token only stops the work from starting; once running, the print goes to completion.
		return Task.Run(() => PrintReceipt(printContext, options), cancellationToken);
	}

	Task<PrintResult> IPrinter.PrintReceiptCopyAsync(ReceiptCopyPrintContext printContext, PrintingOptions options, CancellationToken cancellationToken)
	{
		return Task.Run(() => PrintReceiptCopy(printContext, options), cancellationToken);
	}

	Task<PrintResult> IPrinter.PrintRequestsAsync(RequestsPrintContext printContext, PrintingOptions options, CancellationToken cancellationToken)
	{
		return Task.Run(() => PrintRequests(printContext, options), cancellationToken);
	}

	Task<PrintResult> IPrinter.PrintTextAsync(NonfiscalReceiptPrintContext printContext, PrintingOptions options, CancellationToken cancellationToken)
	{
		return Task.Run(() => PrintText(printContext, options), cancellationToken);
	}
	#endregion IPrinter Async

	#region Private Methods

	private string BuildOutputFilePath()
	{
		// Uses local time, not UTC.
		var now = DateTime.Now;

		var baseFileName = $"Request - {now.ToInvariantString("yyyy-MM-dd - HHmmss")}";

		return BuildOutputFilePath(baseFileName);
	}
	private string BuildTextOutputFilePath()
	{
		var timestamp = DateTime.Now.ToInvariantString("yyyy-MM-dd - HHmmss");

		return BuildOutputFilePath(timestamp);
	}
	private string BuildOutputFilePath(ReceiptPrintContext printContext)
	{
		if (printContext == null)
		{
			throw new ArgumentNullException(nameof(printContext));
		}

		var receipt = printContext.Request.Data;

		return BuildOutputFilePath(receipt.CashRegisterCode, receipt.IssueDate, receipt.ReceiptNumber, false);
	}
	private string BuildOutputFilePath(ReceiptCopyPrintContext printContext)
	{
		if (printContext == null)
		{
			throw new ArgumentNullException(nameof(printContext));
		}

		var receipt = printContext.Request.Data;

		return BuildOutputFilePath(receipt.CashRegisterCode, receipt.IssueDate, receipt.ReceiptNumber, true);
	}
	private string BuildOutputFilePath(ORPCode registerCode, DateTimeOffset date, ReceiptNumber number, bool isCopy)
	{
		// For register code C, receipt number 15 and no copy, this gives Receipt - C - <issue date
		// as yyyy-MM-dd> - 15 - 1. The date part is taken from the DateTimeOffset as given, not
		// converted to local time.
		var filename = string.Format(CultureInfo.InvariantCulture, "Receipt - {0} - {1:yyyy-MM-dd} - {2} - {3}", registerCode, date, number, isCopy ? "copy" : "1");

		return BuildOutputFilePath(filename);
	}
	private string BuildOutputFilePath(string filename)
	{
		if (string.IsNullOrWhiteSpace(filename))
		{
			throw new ArgumentException("The filename cannot be null or empty.", nameof(filename));
		}

		// The .pdf extension is appended here, so callers pass names without one.
		return Path.Combine(this.outputDirectory, $"{filename}.pdf");
	}
	#endregion Private Methods
}
