using App.Printing;
using PrintDocument = Conversions.PrintDocument;

namespace WellaLio;

/// <summary>
/// Turns a receipt document into the print data of one kind of printer, and tells the text layout
/// that printer takes (null when it takes no fixed layout).
/// </summary>
internal abstract class PrinterAdapter
{
	public abstract PrinterTextInfo? Text { get; }

	public abstract PrintDocument Render(ReceiptDocumentFragment document);
}
