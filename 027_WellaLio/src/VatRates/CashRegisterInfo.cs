namespace VatRates;

internal sealed class CashRegisterInfo
{
}
