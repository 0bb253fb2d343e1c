namespace App.Device;

internal readonly struct LicenseSynchronizationCallToActionDto
{
}
