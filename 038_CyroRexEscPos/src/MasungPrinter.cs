/*
 * Builds a QR code print sequence in a command form unlike the base class: each command is the
 * bytes 19, 80, 72, then a command id and its arguments, with no length field. PrintQrCode
 * concatenates the version, error correction level, width, content and print commands in that
 * order. Each setter range-checks its byte through Guard, so invalid input throws before any array
 * is returned. The content is bounded by STX and ETX instead of being counted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CommunityToolkit.Diagnostics;

namespace CyroRex.EscPos;

[SuppressMessage("Design", "CA1031:Do not catch general exception types"),
 SuppressMessage("Performance", "CA1806:Do not ignore method results")]
public sealed class MasungPrinter : EscPosPrinter
{
    /// <summary>
    /// Inclusive bounds used by the setters; PrintQrCode's defaults of 1, 1 and 4 fall inside them.
    /// </summary>
    public const byte MinQrCodeVersion = 1;
    public const byte MaxQrCodeVersion = 40;
    public const byte MinQrCodeErrorCorrectionLevel = 1;
    public const byte MaxQrCodeErrorCorrectionLevel = 4;
    public const byte MinQrCodeWidth = 1;
    public const byte MaxQrCodeWidth = 9;

    private enum SaneiQrCodeCommandId : byte
    {
        QrCodeVersion = 1,
        QrCodeErrorCorrectionLevel = 2,
        QrCodeWidth = 3,
        QrCodeContent = 4,
        QrCodePrintContent = 5
    }

    public static byte[] PrintQrCode(byte[] content, byte version = 1, byte errorCorrectionLevel = 1, byte width = 4)
        => new List<byte>()
            .Concat(SetQrCodeVersion(version))
            .Concat(SetQrCodeErrorCorrectionLevel(errorCorrectionLevel))
            .Concat(SetQrCodeWidth(width))
            .Concat(SetQrCodeContent(content))
            .Concat(PrintQrCodeContent())
            .ToArray();

    private static byte[] SetQrCodeVersion(byte qrCodeVersion)
    {
        Guard.IsBetweenOrEqualTo(qrCodeVersion, MinQrCodeVersion, MaxQrCodeVersion);

        return CreateQrCodeCommand(SaneiQrCodeCommandId.QrCodeVersion, qrCodeVersion);
    }

    private static byte[] SetQrCodeErrorCorrectionLevel(byte errorCorrectionLevel)
    {
        Guard.IsBetweenOrEqualTo(errorCorrectionLevel, MinQrCodeErrorCorrectionLevel, MaxQrCodeErrorCorrectionLevel);

        return CreateQrCodeCommand(SaneiQrCodeCommandId.QrCodeErrorCorrectionLevel, errorCorrectionLevel);
    }

    private static byte[] SetQrCodeWidth(byte width)
    {
        Guard.IsBetweenOrEqualTo(width, MinQrCodeWidth, MaxQrCodeWidth);

        return CreateQrCodeCommand(SaneiQrCodeCommandId.QrCodeWidth, width);
    }

    private static byte[] SetQrCodeContent(byte[] content)
    {
        Guard.IsNotNull(content);
        // Empty content throws, so the content command always carries at least one data byte
        // between STX and ETX.
        Guard.IsNotEmpty(content);

        // The buffer is two bytes longer than the content. The first byte is STX, and the last
        // byte is ETX after the copied data.
        byte[] payload = new byte[content.Length + 2];
        payload[0] = WhiteSpaceChars.STX; // Start of text.
        Array.Copy(content, 0, payload, 1, content.Length);
        payload[payload.Length - 1] = WhiteSpaceChars.ETX; // End of text.

        return CreateQrCodeCommand(SaneiQrCodeCommandId.QrCodeContent, payload);
    }

    private static byte[] PrintQrCodeContent()
        => CreateQrCodeCommand(SaneiQrCodeCommandId.QrCodePrintContent);

    /// <summary>
    /// params allows no arguments, so the print command is just [19, 80, 72, 5], while
    /// SetQrCodeVersion(1) gives [19, 80, 72, 1, 1].
    /// </summary>
    private static byte[] CreateQrCodeCommand(SaneiQrCodeCommandId id, params byte[] value)
        => new List<byte> { 19, 80, 72, (byte)id }
            .Concat(value)
            .ToArray();
}
