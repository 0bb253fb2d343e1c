namespace App.Device;

internal sealed class DeviceId
{
}
