namespace VatRates;

internal sealed class VatRateGroupType
{
}
