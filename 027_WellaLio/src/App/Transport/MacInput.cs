namespace App.Transport;

/// <summary>The bytes of a record handed to the card to be written.</summary>
internal sealed class MacInput
{
    private readonly byte[] data;

    public MacInput(byte[] data)
    {
        this.data = data ?? throw new ArgumentNullException(nameof(data));
    }

    public int Length => data.Length;

    /// <summary>The number of 512-byte blocks the record takes on the card.</summary>
    public int GetBlocksCount() => App.Device.TransportMessage.GetBlockCount(data.Length);

    public byte[] GetBytes() => (byte[])data.Clone();

    public void CopyTo(Span<byte> destination) => data.CopyTo(destination);
}
