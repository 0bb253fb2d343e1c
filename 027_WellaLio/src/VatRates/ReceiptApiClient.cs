namespace VatRates;

internal sealed class ReceiptApiClient
{
}
