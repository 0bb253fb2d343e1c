namespace App.Printing;

internal sealed class BarcodeReceiptDocumentBlock
{
}
