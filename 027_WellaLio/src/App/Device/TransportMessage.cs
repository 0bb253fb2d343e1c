namespace App.Device;

internal sealed class TransportMessage
{
}
