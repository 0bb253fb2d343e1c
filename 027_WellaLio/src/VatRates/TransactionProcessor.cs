namespace VatRates;

internal sealed class TransactionProcessor
{
}
