namespace App.Receipts.Printing;

internal abstract class PrintJobBase2
{
}
