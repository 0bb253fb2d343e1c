namespace App.Printing.Storage;

internal interface IStorage
{
}
