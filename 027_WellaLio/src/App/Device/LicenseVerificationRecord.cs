namespace App.Device;

internal sealed class LicenseVerificationRecord
{
}
