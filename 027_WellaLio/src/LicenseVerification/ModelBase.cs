namespace LicenseVerification;

internal abstract class ModelBase
{
}
