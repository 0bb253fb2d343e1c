namespace App.Printing.Storage;

internal interface IPayload
{
}
