namespace App.Device;

internal readonly struct LicenseVerificationOutcome
{
}
