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

    public string ProductSerialNumberHex => Value.ToString("X8", CultureInfo.InvariantCulture);

    /// <summary>A card known by its number alone reports no format revision.</summary>
    public Version? ProductRevision => null;

    public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
}
