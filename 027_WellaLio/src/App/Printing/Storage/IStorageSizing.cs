namespace App.Printing.Storage;

internal interface IStorageSizing
{
}
