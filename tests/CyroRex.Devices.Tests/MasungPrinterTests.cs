using CyroRex.EscPos;
using Xunit;

namespace CyroRex.Devices.Tests;

public class MasungPrinterTests
{
    [Fact]
    public void PrintQrCode_ends_the_content_with_ETX_before_the_print_command()
    {
        var command = MasungPrinter.PrintQrCode("A"u8.ToArray());

        // Only the last 11 bytes are compared: STX, the content, ETX, then the print command.
        Assert.Equal(new byte[] { 19, 80, 72, 4, 0x02, (byte)'A', 0x03, 19, 80, 72, 5 }, command[^11..]);
    }
}
