/*
 * Extends the line format with a flag telling whether a receipt's id barcode is to be printed.
 */
using App.Printing;

namespace Folders;

internal record ReceiptPrintFormat : LineFormat
{
	private readonly bool _printReceiptIdBarcode;

	public ReceiptPrintFormat(IFormatProvider formatProvider, int lineWidth, bool printReceiptIdBarcode)
		: base(formatProvider, lineWidth)
	{
		_printReceiptIdBarcode = printReceiptIdBarcode;
	}

	public bool PrintReceiptIdBarcode
	{
		get => _printReceiptIdBarcode;
	}
}
