namespace App.Device;

internal readonly struct LicenseSynchronizationExceptionInfoDto
{
}
