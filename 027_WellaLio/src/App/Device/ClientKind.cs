namespace App.Device;

internal sealed class ClientKind
{
}
