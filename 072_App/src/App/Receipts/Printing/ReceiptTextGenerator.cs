namespace App.Receipts.Printing;

internal abstract class ReceiptTextGenerator<T>
{
}
