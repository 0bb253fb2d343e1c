using CyroRex.EscPos;
using CyroRex.EscPos.Models;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Bmp;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;

namespace CyroRex.Devices.Tests;

public class EscPosPrinterTests
{
    [Fact]
    public void PrintQrCode_sends_model_size_level_store_and_print_functions_with_their_lengths()
    {
        var command = EscPosPrinter.PrintQrCode("AB"u8.ToArray(), QrCodeModel.Model2, QrCodeModuleSize.Size3, QrCodeErrorCorrectionLevel.LevelM);

        // The two bytes after 0x1D 0x28 0x6B are a little-endian count of the bytes that follow.
        // The model command has 4 (0x31, 0x41, 0x32, 0x00), and storing "AB" has 5 (0x31, 0x50,
        // 0x30 plus the two data bytes).
        byte[] expected =
        [
            0x1D, 0x28, 0x6B, 0x04, 0x00, 0x31, 0x41, 0x32, 0x00,       // model 2
            0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x43, 0x03,             // module size 3
            0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x45, 0x31,             // error correction M
            0x1D, 0x28, 0x6B, 0x05, 0x00, 0x31, 0x50, 0x30, 0x41, 0x42, // store "AB"
            0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x51, 0x30,             // print
        ];
        Assert.Equal(expected, command);
    }

    [Fact]
    public void PrintBarcode_puts_a_length_byte_before_the_data_and_a_zero_after_legacy_data()
    {
        var code128 = EscPosPrinter.PrintBarcode(new Code128Barcode("12"u8.ToArray(), Code128BarcodeCharacterSet.CodeB));
        var legacy = EscPosPrinter.PrintBarcode(new LegacyCode39Barcode("A1"u8.ToArray()));

        // The length byte 4 counts the "{B" character-set selector as well as the two data bytes.
        Assert.Equal(new byte[] { 0x1D, 0x6B, 73, 4, 0x7B, (byte)'B', (byte)'1', (byte)'2' }, code128);
        // The legacy form carries no length, so its data must end with a 0x00 terminator.
        Assert.Equal(new byte[] { 0x1D, 0x6B, 4, (byte)'A', (byte)'1', 0x00 }, legacy);
    }

    [Fact]
    public void PrintRasterBitImage_packs_dark_pixels_as_set_bits_and_pads_each_row_to_whole_bytes()
    {
        // A width of 10 pixels needs two bytes per row, so each row carries 6 padding bits.
        using var image = new Image<Rgb24>(10, 2, new Rgb24(255, 255, 255));
        image[0, 0] = new Rgb24(0, 0, 0);
        // This is a dark grey rather than black, and it must still count as a set bit.
        image[9, 1] = new Rgb24(30, 30, 30);
        using var bmp = new MemoryStream();
        image.Save(bmp, new BmpEncoder());

        var command = EscPosPrinter.PrintRasterBitImage(new EscPosImage(bmp.ToArray()), NVImageMode.Normal);

        // After the command come the width in bytes (2, 0) and the height in rows (2, 0), both
        // little-endian. Pixel (0,0) is 0x80 in row one, and pixel (9,1) is the second bit of the
        // second byte of row two, 0x40.
        Assert.Equal(new byte[] { 0x1D, (byte)'v', 0x30, 0, 2, 0, 2, 0, 0x80, 0x00, 0x00, 0x40 }, command);
    }

    [Fact]
    public void Barcode_rules_reject_invalid_content_and_settings()
    {
        Assert.Throws<ArgumentException>(() => new Code39Barcode("a"u8.ToArray()));
        // ITF encodes digits in pairs, so an odd count like "123" is rejected.
        Assert.Throws<ArgumentException>(() => new ITFBarcode("123"u8.ToArray()));
        Assert.Throws<ArgumentOutOfRangeException>(() => EscPosPrinter.SetBarcodeHeight(0));
        Assert.Throws<ArgumentOutOfRangeException>(() => EscPosPrinter.SetBarcodeWidth((BarcodeElementWidth)7));
    }
}
