namespace App.Printing.Storage;

internal sealed class SwissbitDump
{
}
