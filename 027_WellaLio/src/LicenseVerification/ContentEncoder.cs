namespace LicenseVerification;

internal abstract class ContentEncoder
{
}
