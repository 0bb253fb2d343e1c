/*
 * Builds one GS Q command for a QR code: the fixed byte 6, symbol size 1 to 40, the correction
 * level, a two-byte content length low byte first, then the content itself. All checks run before
 * the array is built.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CommunityToolkit.Diagnostics;

namespace CyroRex.EscPos;

[SuppressMessage("Design", "CA1031:Do not catch general exception types"),
 SuppressMessage("Performance", "CA1806:Do not ignore method results")]
public sealed class SaneiPrinter : EscPosPrinter
{
    public static byte[] PrintQrCode(byte[] content, int symbolSize, SaneiQrCodeCorrectionLevel correctionLevel)
    {
        Guard.IsNotNull(content);
        Guard.HasSizeGreaterThanOrEqualTo(content, 1); Guard.HasSizeLessThanOrEqualTo(content, 7089);
        Guard.IsBetweenOrEqualTo(symbolSize, 1, 40);

        int length = content.Length;
        // The length is split into low and high bytes, so the 7089-byte maximum gives 177 and 27
        // (27 × 256 + 177 = 7089).
        int lowerLength = length % 256;
        int upperLength = length / 256;

        return new byte[] { 0x1D, 0x51, 6, (byte)symbolSize, (byte)correctionLevel, (byte)lowerLength, (byte)upperLength }
            .Concat(content)
            .ToArray();
    }
}
