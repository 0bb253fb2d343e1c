namespace App.Printing.Storage;

internal interface IMacKey
{
}
