namespace App.Printing.Storage;

internal interface IStorageInfoProvider
{
}
