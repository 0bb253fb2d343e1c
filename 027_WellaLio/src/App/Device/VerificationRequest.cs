namespace App.Device;

internal sealed class VerificationRequest
{
}
