namespace LicenseVerification;

internal enum SectorAddress
{
    Zero,
}
