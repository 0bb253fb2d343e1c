namespace App.Device;

internal sealed class ClientInfo
{
}
