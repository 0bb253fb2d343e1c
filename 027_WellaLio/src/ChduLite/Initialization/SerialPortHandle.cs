namespace ChduLite.Initialization;

internal abstract class SerialPortHandle
{
}
