namespace VatRates;

internal interface IDeviceProvider
{
}
