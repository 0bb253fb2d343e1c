namespace App.Printing.Storage;

/// <summary>A 32-byte digest or key part, as a card or its emulator returns it.</summary>
internal readonly struct TrailerDigest
{
    private readonly byte[]? value;

    public TrailerDigest(ReadOnlySpan<byte> value)
    {
        this.value = value.ToArray();
    }

    /// <summary>True when the value holds no byte other than zero.</summary>
    public bool IsEmpty => value is null || Array.TrueForAll(value, static b => b == 0);

    public void CopyTo(Span<byte> destination) => (value ?? Array.Empty<byte>()).CopyTo(destination);
}
