namespace App.Printing;

internal abstract class StandardPrintingReceiptTemplate
{
}
