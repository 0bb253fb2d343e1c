namespace LicenseVerification;

internal interface IChduInfoProvider
{
}
