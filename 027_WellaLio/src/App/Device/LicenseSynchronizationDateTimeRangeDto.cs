namespace App.Device;

internal readonly struct LicenseSynchronizationDateTimeRangeDto
{
}
