namespace VatRates;

/// <summary>
/// Adds no members to the storage device provider it extends.
/// </summary>
internal interface IDeviceProvider : WellaLio.IStorageDeviceProvider
{
}
