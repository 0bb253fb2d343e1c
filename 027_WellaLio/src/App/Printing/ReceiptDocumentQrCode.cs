namespace App.Printing;

internal sealed class ReceiptDocumentQrCode
{
}
