using App.Printing.Storage;
using App.Transport;
using Cryptography.Mac.Operations;

namespace ReceiptMapping;

/// <summary>
/// Represents a factory for creating file-based storage for the WORM emulator.
/// </summary>
internal sealed class VolumeMountProvider : IImageStorage
{
    private readonly uint _blockSize;
    private readonly Stream _stream;
    private readonly bool _ownsStream;

    /// <summary>
    /// Initializes a new instance of the <see cref="VolumeMountProvider"/> class.
    /// </summary>
    /// <param name="blockSize">The block size delivered by storage device.</param>
    /// <param name="stream">The stream.</param>
    /// <param name="ownsStream">Whether the <paramref name="stream"/> is disposed together with the created storage.</param>
    public VolumeMountProvider(uint blockSize, Stream stream, bool ownsStream)
    {
        // Nothing is validated here; a null or unsuitable stream is only rejected when Mount
        // constructs the volume.
        _blockSize = blockSize;
        _stream = stream;
        _ownsStream = ownsStream;
    }

    /// <summary>
    /// Creates a <see cref="IMacSession"/>.
    /// </summary>
    /// <param name="mountPoint">The mount point for the storage.</param>
    /// <returns>The created <see cref="IMacSession"/>.</returns>
    public IMacSession Mount(string? mountPoint)
    {
        // The mount point is ignored. Each call wraps the same stream, so with ownsStream set,
        // disposing one volume closes the stream for all the others.
        return new SwissbitVolume(
            _blockSize,
            _stream,
            _ownsStream
        );
    }
}
