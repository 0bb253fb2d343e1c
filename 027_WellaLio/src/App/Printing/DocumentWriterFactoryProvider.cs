using App.Serialization;
using Conversions;
using Folders;
using WellaLio;
using WellaLio.Configuration;
using WellaLio.Core.Data;
using PrintDocument = App.Serialization.PrintDocument;

namespace App.Printing;

/// <summary>
/// Gives the receipt layout for each receipt type, in the line width and barcode setting of the
/// POS printer.
/// </summary>
internal sealed class DocumentWriterFactoryProvider
{
	private readonly ReceiptPrintFormat format;

	public DocumentWriterFactoryProvider(PrintersConfiguration printers)
	{
		if (printers == null)
			throw new ArgumentNullException(nameof(printers));
		format = new ReceiptPrintFormat(Constants.SkSkCultureInfo, (int)printers.Pos.CharactersPerLine, printers.PrintReceiptIdBarcode);
	}

	public IDocumentWriterFactory<PrintDocument> CreateReceiptFactory(ReceiptType receiptType)
		=> ReceiptPrinterBase.Create(format, receiptType);

	/// <summary>The alternative layouts, used when printing falls back.</summary>
	public IDocumentWriterFactory<PrintDocument> CreatePoolBackupReceiptFactory(ReceiptType receiptType)
		=> ReceiptPrinterBase.CreateCompat(format, receiptType);

	public IDocumentWriterFactory<NonfiscalReceipt> CreateDeckFactory()
		=> new StandardReceiptRenderer(format);
}
