using App.Transport;

namespace CashRegisterCache;

/// <summary>
/// A key handed to a Swissbit card: the transaction data it is fused with and the CBC-MAC key of its writes.
/// </summary>
internal sealed class SymmetricKey
{
    private readonly byte[] value;

    public SymmetricKey(byte[] value)
    {
        this.value = value ?? throw new ArgumentNullException(nameof(value));
    }

    public byte[] ToArray() => (byte[])value.Clone();

    /// <summary>
    /// The key the card computes the MAC of <paramref name="input"/> with; the card takes it as it is, whatever the
    /// input and payload width.
    /// </summary>
    public SymmetricKey AsKey(MacInput input, bool is32Bit) => this;
}
