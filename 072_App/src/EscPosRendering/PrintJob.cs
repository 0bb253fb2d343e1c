/*
 * Binds print data and general printer settings to a ReceiptDocument builder for a PDF output
 * file, and hands that builder back typed as ReceiptDocument.
 */
using App.Receipts.Printing;

using WellaLio.Infrastructure.Printing.Configuration;

namespace EscPosRendering;

internal sealed class PrintJob<T>: PrintSession<T, PdfOutputFile> where T: class
{
	public PrintJob(T data, PrinterSettings settings, ReceiptDocument printDocumentProcessor)
		:base(data, settings, printDocumentProcessor)
	{

	}

	public ReceiptDocument GetDocument()
	{
		return (ReceiptDocument)this.Builder;
	}
}
