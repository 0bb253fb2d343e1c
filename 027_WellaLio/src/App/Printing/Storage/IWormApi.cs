namespace App.Printing.Storage;

internal interface IWormApi
{
}
