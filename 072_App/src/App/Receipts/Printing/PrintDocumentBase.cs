namespace App.Receipts.Printing;

internal abstract class PrintDocumentBase<T>
{
}
