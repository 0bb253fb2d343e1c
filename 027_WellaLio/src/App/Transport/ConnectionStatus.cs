namespace App.Transport;

internal enum ConnectionStatus
{
    A,
    Connected,
    Disconnected,
}
