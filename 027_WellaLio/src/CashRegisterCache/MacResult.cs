using App.Printing.Storage;

namespace CashRegisterCache;

/// <summary>
/// The result of writing a record to the card: its 32-byte value and, where the card gives one,
/// a second 32-byte value.
/// </summary>
internal sealed class MacResult
{
    public MacResult(TrailerDigest value, TrailerDigest? secondValue)
    {
        Value = value;
        SecondValue = secondValue;
    }

    public TrailerDigest Value { get; }

    public TrailerDigest? SecondValue { get; }
}
