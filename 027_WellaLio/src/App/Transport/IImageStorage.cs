namespace App.Transport;

internal interface IImageStorage
{
}
