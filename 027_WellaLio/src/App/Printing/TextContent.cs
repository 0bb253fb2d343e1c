/*
 * Printer adapter that ignores the receipt and renders a fixed literal as plain text, UTF-8 by
 * default, exposing no printer text info.
 */
using App.Serialization;
using Conversions;
using WellaLio;
using PrintDocument = Conversions.PrintDocument;

namespace App.Printing;

internal sealed class TextContent : PrinterAdapter
{
	public override PrinterTextInfo? Text => null;

	public override PrintDocument Render(ReceiptDocumentFragment receipt)
	{
		const string data = "POKUS";

		return new TextContentStream(data, null);
	}
}
