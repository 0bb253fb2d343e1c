namespace CyroRex.SwissbitWormApi;

/// <summary>
/// The index of a 512-byte block on the card; block n starts at byte n * 512.
/// </summary>
public readonly struct WormApiAddress
{
    private readonly uint _value;

    public WormApiAddress(uint value)
    {
        _value = value;
    }

    public static implicit operator uint(WormApiAddress address) => address._value;

    public static implicit operator WormApiAddress(uint value) => new WormApiAddress(value);

    /// <summary>
    /// A negative block index throws.
    /// </summary>
    public static explicit operator WormApiAddress(int value)
        => value < 0 ? throw new ArgumentOutOfRangeException(nameof(value)) : new WormApiAddress((uint)value);

    public override string ToString() => _value.ToString(System.Globalization.CultureInfo.InvariantCulture);
}
