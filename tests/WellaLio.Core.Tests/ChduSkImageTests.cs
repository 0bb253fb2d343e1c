using Microsoft.Extensions.Logging.Abstractions;
using WellaLio.Core.Data;

namespace WellaLio.Core.Tests;

public sealed class ChduSkImageTests : IDisposable
{
    private readonly string path = Path.Combine(Directory.CreateTempSubdirectory("wellalio-chdusk-").FullName, "image.bin");

    /// <summary>
    /// 1000 bytes count as 512 used, because only whole 512-byte blocks count. The second case
    /// checks a length above the 32-bit range.
    /// </summary>
    [Theory]
    [InlineData(1000L, 512L)]
    [InlineData(5L * 1024 * 1024 * 1024 + 1000, 5L * 1024 * 1024 * 1024 + 512)]
    public async Task StorageInfoCountsTheWholeBlocksOfTheImageAsUsed(long imageLength, long used)
    {
        using (var file = File.Create(path))
        {
            // Only the file length matters here, so no content is written.
            file.SetLength(imageLength);
        }

        using var storage = (IDisposable)Internals.New("App.Printing.Storage.BinaryStorage", "1", path, NullLoggerFactory.Instance);
        var info = (StorageInfo)(await Internals.CallAsync(storage, "GetStorageInfoAsync", CancellationToken.None))!;

        Assert.Equal(used, info.Capacity.Used);
    }

    /// <summary>
    /// This removes the temporary subdirectory together with the image.
    /// </summary>
    public void Dispose() => Directory.Delete(Path.GetDirectoryName(path)!, recursive: true);
}
