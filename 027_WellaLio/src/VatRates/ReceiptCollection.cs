namespace VatRates;

internal sealed class ReceiptCollection
{
}
