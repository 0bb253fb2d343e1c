using System.Globalization;
using CashRegisterCache;

namespace App.Transport;

/// <summary>
/// Values the Swissbit storage uses with every card.
/// </summary>
internal static class StorageConstants
{
    /// <summary>
    /// The environment variable that holds <see cref="FuseTransactionData"/> as hexadecimal digits.
    /// </summary>
    public const string FuseTransactionDataVariable = "WELLALIO_SWISSBIT_FUSE_TRANSACTION_DATA";

    /// <summary>
    /// The transaction data a card is fused with and whose key signs its writes. No file of the project holds it,
    /// so it is read from the <see cref="FuseTransactionDataVariable"/> setting; without it no key is passed (the
    /// emulated card takes none, and a real card refuses to be fused).
    /// </summary>
    public static SymmetricKey? FuseTransactionData
        => Environment.GetEnvironmentVariable(FuseTransactionDataVariable) is { Length: > 0 } hex
            ? new SymmetricKey(Convert.FromHexString(hex))
            : null;
}
