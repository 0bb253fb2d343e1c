namespace App.Transport;

internal sealed class EscPosSerialPort
{
}
