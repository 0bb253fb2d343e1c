namespace WellaLio.Core.Tests;

public class SwissbitImageTests
{
    // The emulated Swissbit card over an image stream, as the SwissbitImage storage model mounts it.
    private static object Volume(Stream image) => Internals.New("App.Printing.Storage.SwissbitVolume", 512u, image, false);

    private static void Write(object volume, byte[] data) => Internals.Call(volume, "Compute", Internals.New("App.Transport.MacInput", data), null);

    [Fact]
    public void NextRecordChainsToAPreviousDigestEndingInZero()
    {
        // About one digest in 256 ends in a zero byte; the first record that does is taken. A record of 4 data
        // bytes lays out as length (4), data (4), padding (8), previous digest (32) and its digest (bytes 48 to 79).
        for (var i = 0; ; i++)
        {
            using var image = new MemoryStream();
            var volume = Volume(image);
            Write(volume, BitConverter.GetBytes(i));
            var first = image.ToArray();
            if (first[79] != 0)
            {
                continue;
            }

            // One data byte: length (4), data (1), padding (11), then the previous digest at bytes 16 to 47.
            Write(volume, new byte[] { 1 });
            var second = image.ToArray()[512..];
            Assert.Equal(first[48..80], second[16..48]);
            return;
        }
    }
}
