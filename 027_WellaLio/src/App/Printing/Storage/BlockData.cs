namespace App.Printing.Storage;

/// <summary>The bytes of one or more 512-byte blocks read from a card.</summary>
internal sealed class BlockData
{
    private readonly byte[] data;

    public BlockData(byte[] data)
    {
        this.data = data ?? throw new ArgumentNullException(nameof(data));
    }

    public void CopyTo(byte[] destination, int index) => data.CopyTo(destination, index);

    public void WriteTo(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException(nameof(stream));
        stream.Write(data, 0, data.Length);
    }
}
