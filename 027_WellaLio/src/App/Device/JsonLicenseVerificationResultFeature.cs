namespace App.Device;

internal sealed class JsonLicenseVerificationResultFeature
{
}
