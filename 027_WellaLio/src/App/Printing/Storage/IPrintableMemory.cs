namespace App.Printing.Storage;

internal interface IPrintableMemory
{
}
