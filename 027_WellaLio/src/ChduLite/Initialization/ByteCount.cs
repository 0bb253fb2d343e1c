namespace ChduLite.Initialization;

/// <summary>
/// A number of bytes that a device response reports.
/// </summary>
internal readonly struct ByteCount
{
    private readonly uint value;

    public ByteCount(uint value)
    {
        this.value = value;
    }

    public static explicit operator ByteCount(ushort value) => new ByteCount(value);

    public static explicit operator uint(ByteCount count) => count.value;
}
