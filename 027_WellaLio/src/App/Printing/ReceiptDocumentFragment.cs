namespace App.Printing;

internal sealed class ReceiptDocumentFragment
{
}
