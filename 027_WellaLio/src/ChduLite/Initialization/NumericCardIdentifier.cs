using System.Globalization;

namespace ChduLite.Initialization;

/// <summary>
/// A card identified by the number the card reports.
/// </summary>
internal sealed class NumericCardIdentifier : ICardIdentifier
{
    public NumericCardIdentifier(uint value)
    {
        Value = value;
    }

    public uint Value { get; }

    public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
}
