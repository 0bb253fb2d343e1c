using App.Serialization;

namespace App.Printing;

/// <summary>A barcode, printed centered.</summary>
internal sealed record BarcodeReceiptDocumentBlock(Barcode2 Barcode) : IReceiptDocumentBlock;
