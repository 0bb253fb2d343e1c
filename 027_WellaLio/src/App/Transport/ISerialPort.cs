namespace App.Transport;

internal interface ISerialPort
{
}
