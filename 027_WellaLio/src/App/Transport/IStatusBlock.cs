namespace App.Transport;

internal interface IStatusBlock
{
}
