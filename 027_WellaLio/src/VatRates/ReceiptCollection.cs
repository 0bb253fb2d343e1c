using DeviceDiscovery;

namespace VatRates;

/// <summary>
/// The bank transactions that the receipt API lists for a cash register.
/// </summary>
internal sealed class ReceiptCollection
{
    public ReceiptCollection(IReadOnlyList<BankTransaction> transactions)
    {
        Transactions = transactions ?? throw new ArgumentNullException(nameof(transactions));
    }

    public IReadOnlyList<BankTransaction> Transactions { get; }
}
