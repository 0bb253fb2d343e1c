namespace App.Device;

internal sealed class LicenseSynchronizationFeatureResultDto
{
}
