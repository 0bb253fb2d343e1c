namespace App.Printing;

internal sealed class EscPosReceiptDocumentImage
{
}
