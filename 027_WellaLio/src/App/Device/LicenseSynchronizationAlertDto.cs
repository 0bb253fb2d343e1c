namespace App.Device;

internal sealed class LicenseSynchronizationAlertDto
{
}
