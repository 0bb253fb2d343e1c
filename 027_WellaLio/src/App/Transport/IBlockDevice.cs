namespace App.Transport;

internal interface IBlockDevice
{
}
