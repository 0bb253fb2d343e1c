namespace App.Device;

internal sealed class LicenseSynchronizationStorageResultDto
{
}
