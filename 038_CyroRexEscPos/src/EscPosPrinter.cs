/*
 * Builds raw ESC/POS command byte sequences through static members, each returning a new array;
 * the class holds no state and sends nothing, so callers concatenate the results and write them to
 * the printer in the order the commands should run. Simple settings are a fixed prefix such as ESC
 * (27), GS (29), FS (28) or DLE (16) plus one or more argument bytes. PDF417 and QR output is a
 * chain of GS ( k commands: setting commands, then a store-data command, then a print command.
 * Every such command is framed by CreateTwoDimensionalSymbolCommand, which writes the two-byte
 * length.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CommunityToolkit.Diagnostics;
using CyroRex.EscPos.Extensions;
using CyroRex.EscPos.Models;

namespace CyroRex.EscPos;

[SuppressMessage("ReSharper", "IdentifierTypo")]
public class EscPosPrinter
{
    /// <summary>
    /// Line feed byte, the same value as WhiteSpaceChars.LF.
    /// </summary>
    public const byte NewLine = 10;

    /// <summary>
    /// ESC ! n, where n is the OR of FontStyle bits, e.g. Emphasized | DoubleWidth gives 8 + 32 =
    /// 0x28.
    /// </summary>
    public static byte[] SetFontStyle(FontStyle fontStyle)
        => [27, 33, (byte)fontStyle];

    /// <summary>
    /// ESC @; the property is expression-bodied, so each read returns a fresh array that a caller
    /// may modify freely.
    /// </summary>
    public static byte[] InitPrinter => [27, 64];

    public static byte[] CancelKanjiCharacterMode => [28, 46];

    /// <summary>
    /// Convert.ToByte maps true to 1 and false to 0, here and in the other bool setters.
    /// </summary>
    public static byte[] SetEmphasizedMode(bool emphasize)
        => [27, 69, Convert.ToByte(emphasize)];

    public static byte[] SetUnderlineMode(bool underline)
        => [27, 45, Convert.ToByte(underline)];

    public static byte[] SetDoubleStrikeMode(bool isDoubleStrikeMode)
        => [27, 71, Convert.ToByte(isDoubleStrikeMode)];

    public static byte[] SetSmoothingMode(bool isSmooth)
        => [29, 98, Convert.ToByte(isSmooth)];

    /// <summary>
    /// Convert.ToByte reads the enum's underlying value, so FontC yields 2.
    /// </summary>
    public static byte[] SetCharacterFont(CharacterFont font)
        => [27, 77, Convert.ToByte(font)];

    /// <summary>
    /// Only the three named values pass; a cast value such as (TextAlignment)3 throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static byte[] SetTextAlignment(TextAlignment textAlignment)
        => textAlignment is TextAlignment.Center or TextAlignment.Left or TextAlignment.Right
            ? [27, 97, (byte)textAlignment]
            : throw new ArgumentOutOfRangeException(nameof(textAlignment),
                "Text Alignment value must have single value only.");

    /// <summary>
    /// ESC c 3 n; enabling both sensor masks gives n = 3 | 12 = 15.
    /// </summary>
    public static byte[] SetPaperSensorMode(PaperRollSensorMode paperSensorMode)
        => [27, 99, 51, (byte)paperSensorMode];

    /// <summary>
    /// ESC c 4 n; the 0 placed at index 3 is replaced by 3 when stopping at paper end is requested
    /// and otherwise stays 0.
    /// </summary>
    public static byte[] SetPaperSensorStopPrintingMode(bool stopPrintingOnPaperEnd)
    {
        byte[] command = [27, 99, 52, 0];
        command[3] = stopPrintingOnPaperEnd ? (byte)3 : (byte)0;

        return command;
    }

    public static byte[] SetPanelButtonsMode(bool enablePanelButtons)
        => [27, 99, 53, Convert.ToByte(enablePanelButtons)];

    /// <summary>
    /// ESC d n; linesCount is passed through unchecked, so 0 is sent as is.
    /// </summary>
    public static byte[] FeedLines(byte linesCount)
        => [27, 100, linesCount];

    /// <summary>
    /// ESC p m t1 t2; the connector's 0 or 1 is m, and the two times are sent as given, 50 and 250
    /// by default.
    /// </summary>
    public static byte[] OpenDrawer(
        DrawerConnector connector = DrawerConnector.ConnectorPin2,
        byte time1 = 50,
        byte time2 = 250)
        => [27, 112, (byte)connector, time1, time2];

    public static byte[] SetAutomaticStatusBack(AutomaticStatusBackFlags statuses)
        => [29, 97, (byte)statuses];

    /// <summary>
    /// DLE EOT n; the request value 1 to 4 picks which status byte is asked for.
    /// </summary>
    public static byte[] TransmitRealTimeStatus(RealTimeStatusRequest request)
        => [16, 4, (byte)request];

    public static byte[] SetCharacterCodeTable(CharacterCodeTables codeTables)
        => [27, 116, (byte)codeTables];

    public static byte[] WhiteBlackPrintingMode(bool isReversedModeOn)
        => [29, 66, Convert.ToByte(isReversedModeOn)];

    /// <summary>
    /// GS V m with m = 0 for a full cut or 1 for a partial cut, and no feed argument.
    /// </summary>
    public static byte[] PaperCut(PaperCutMode cutMode = PaperCutMode.PartialCut)
        => [29, 86, (byte)cutMode];

    /// <summary>
    /// GS V m n: m is the mode plus 'A', so FullCut gives 65 and PartialCut 66, followed by the
    /// feed amount n.
    /// </summary>
    public static byte[] PaperCut(
        byte verticalMotionUnits,
        PaperCutMode cutMode = PaperCutMode.PartialCut)
        => [29, 86, (byte)((byte)cutMode + 'A'), verticalMotionUnits];

    /// <summary>
    /// GS ( A with pL = 2 and pH = 0, counting the two bytes that follow: '0' (48) and the mode
    /// digit '1' to '3'.
    /// </summary>
    public static byte[] TestPrint(TestPrintMode mode)
        => [0x1D, 0x28, 0x41, 0x02, 0x00, (byte)'0', (byte)mode];

    /// <summary>
    /// GS h n; a height of 0 fails the Guard check and throws.
    /// </summary>
    public static byte[] SetBarcodeHeight(
        byte height)
    {
        Guard.IsGreaterThan(height, (byte)0);

        return [0x1D, 0x68, height];
    }

    public static byte[] SetBarcodeHRIPosition(BarcodeHRIPostion HRIPosition)
        => [0x1D, 0x48, (byte)HRIPosition];

    public static byte[] SetBarcodeHRIFont(BarcodeHRIFont fontType)
        => [0x1D, 0x66, (byte)fontType];

    /// <summary>
    /// GS w n; the enum is a byte, so a cast value outside 1 to 6 is rejected here instead of
    /// reaching the printer.
    /// </summary>
    public static byte[] SetBarcodeWidth(
        BarcodeElementWidth width)
        => (byte)width is < 1 or > 6
            ? throw new ArgumentOutOfRangeException(nameof(width), "Barcode width must have value between 1 and 6.")
            : new byte[] { 29, 119, (byte)width };

    /// <summary>
    /// GS k m followed by the barcode data, in one of two layouts chosen by the barcode type.
    /// </summary>
    public static byte[] PrintBarcode(Barcode barcode)
    {
        Guard.IsNotNull(barcode);

        // Four bytes over the content length, zero-filled by the allocation; example: 5 content
        // bytes give a 9-byte array.
        byte[] command = new byte[barcode.ContentLength + 4];
        command[0] = 29;
        command[1] = 107;

        // Legacy layout: data starts at index 3, so the last element is never written and stays 0,
        // ending the data; with 5 bytes the result is [29, 107, m, d1..d5, 0].
        if (barcode.Type.IsLegacy())
        {
            command[2] = (byte)barcode.Type;
            Array.Copy(barcode.Content, 0, command, 3, barcode.ContentLength);
        }
        else
        {
            // Counted layout: index 3 holds the data length n and the data fills the rest, e.g.
            // [29, 107, m, 5, d1..d5].
            command[2] = (byte)barcode.Type;
            command[3] = barcode.ContentLength;
            Array.Copy(barcode.Content, 0, command, 4, barcode.ContentLength);
        }

        return command;
    }

    /// <summary>
    /// FS p n m prints stored image n with scaling m; image number 0 is rejected.
    /// </summary>
    public static byte[] PrintNVImage(
        byte imageNumber,
        NVImageMode imageMode)
    {
        Guard.IsGreaterThan(imageNumber, (byte)0);

        return [28, 112, imageNumber, (byte)imageMode];
    }

    /// <summary>
    /// Emits eight GS ( k commands in order: columns, rows, module width, module height, error
    /// correction, option, store data, print. Each helper checks its own argument before building
    /// its bytes, so any invalid value throws out of this method and no partial sequence is
    /// returned.
    /// </summary>
    public static byte[] PrintPdf417Code(
        byte[] content,
        Pdf417ErrorCorrectionLevel errorCorrectionLevel,
        Pdf417Type type = Pdf417Type.Standard,
        byte columnsCount = 0,
        byte rowsCount = 0,
        byte moduleWidth = 3,
        byte moduleHeight = 3)
    {
        var commandList = new List<byte>();
        commandList.AddRange(SetPdf417ColumnsCount(columnsCount));
        commandList.AddRange(SetPdf417RowsCount(rowsCount));
        commandList.AddRange(SetPdf417ModuleWidth(moduleWidth));
        commandList.AddRange(SetPdf417ModuleHeight(moduleHeight));
        commandList.AddRange(SetPdf417ErrorCorrectionLevel(errorCorrectionLevel));
        commandList.AddRange(SetPdf417Type(type));
        commandList.AddRange(SetPdf417Content(content));
        commandList.AddRange(PrintPdf417Content());
        return commandList.ToArray();
    }

    /// <summary>
    /// Accepts 0 through 30; 0 is the default PrintPdf417Code passes.
    /// </summary>
    private static IEnumerable<byte> SetPdf417ColumnsCount(byte columnsCount)
    {
        Guard.IsLessThanOrEqualTo(columnsCount, (byte)30);

        var function = new TwoDimensionalSymbolFunctionId(Pdf417Function.SetColumnsCount);
        byte[] payload = { columnsCount };
        return CreateTwoDimensionalSymbolCommand(function, TwoDimensionalSymbolType.Pdf417, payload);
    }

    private static IEnumerable<byte> SetPdf417RowsCount(byte rowsCount)
    {
        // 0 passes as the automatic value; 1, 2 and anything above 90 throw.
        if (rowsCount is (< 3 or > 90) and not 0)
        {
            throw new ArgumentOutOfRangeException(nameof(rowsCount),
                "Rows count must be between 3 and 90 (or 0 for auto processing).");
        }

        var function = new TwoDimensionalSymbolFunctionId(Pdf417Function.SetRowsCount);
        byte[] payload = { rowsCount };
        return CreateTwoDimensionalSymbolCommand(function, TwoDimensionalSymbolType.Pdf417, payload);
    }

    private static IEnumerable<byte> SetPdf417ModuleWidth(byte moduleWidth)
    {
        // Inclusive range 1 to 4.
        Guard.IsBetweenOrEqualTo(moduleWidth, (byte)1, (byte)4);

        var function = new TwoDimensionalSymbolFunctionId(Pdf417Function.SetModuleWidth);
        byte[] payload = { moduleWidth };
        return CreateTwoDimensionalSymbolCommand(function, TwoDimensionalSymbolType.Pdf417, payload);
    }

    private static IEnumerable<byte> SetPdf417ModuleHeight(byte moduleHeight)
    {
        // Inclusive range 2 to 8.
        Guard.IsBetweenOrEqualTo(moduleHeight, (byte)2, (byte)8);

        var function = new TwoDimensionalSymbolFunctionId(Pdf417Function.SetModuleHeight);
        byte[] payload = { moduleHeight };
        return CreateTwoDimensionalSymbolCommand(function, TwoDimensionalSymbolType.Pdf417, payload);
    }

    private static IEnumerable<byte> SetPdf417ErrorCorrectionLevel(Pdf417ErrorCorrectionLevel errorCorrectionLevel)
    {
        var function = new TwoDimensionalSymbolFunctionId(Pdf417Function.SetErrorCorrectionLevel);
        // 0x30 followed by the level's ASCII digit, e.g. Level4 sends 48, 52.
        byte[] payload = { 0x30, (byte)errorCorrectionLevel };
        return CreateTwoDimensionalSymbolCommand(function, TwoDimensionalSymbolType.Pdf417, payload);
    }

    private static IEnumerable<byte> SetPdf417Type(
        Pdf417Type type)
    {
        var function = new TwoDimensionalSymbolFunctionId(Pdf417Function.SetOption);
        byte[] payload = { (byte)type };
        return CreateTwoDimensionalSymbolCommand(function, TwoDimensionalSymbolType.Pdf417, payload);
    }

    private static IEnumerable<byte> SetPdf417Content(byte[] content)
    {
        Guard.IsNotNull(content);
        // The upper bound keeps the frame length in 16 bits: content plus the 0x30 byte, cn and fn
        // is 65,532 + 3 = 65,535.
        Guard.HasSizeGreaterThanOrEqualTo(content, 1); Guard.HasSizeLessThanOrEqualTo(content, 65_535 - 3);

        var function = new TwoDimensionalSymbolFunctionId(Pdf417Function.SetSymbolStorage);
        var payload = new List<byte> { 0x30 };
        payload.AddRange(content);
        return CreateTwoDimensionalSymbolCommand(function, TwoDimensionalSymbolType.Pdf417, payload);
    }

    private static IEnumerable<byte> PrintPdf417Content()
    {
        var function = new TwoDimensionalSymbolFunctionId(Pdf417Function.PrintSymbolStorage);
        // The print command carries only the 0x30 byte, so its frame length is 3 (pL = 3, pH = 0).
        var payload = new List<byte> { 0x30 };
        return CreateTwoDimensionalSymbolCommand(function, TwoDimensionalSymbolType.Pdf417, payload);
    }

    /// <summary>
    /// Same store-then-print chain as PDF417, with five commands; the defaults are Model 2, module
    /// size 3 and level L.
    /// </summary>
    public static byte[] PrintQrCode(
        byte[] content,
        QrCodeModel model = QrCodeModel.Model2,
        QrCodeModuleSize moduleSize = QrCodeModuleSize.Size3,
        QrCodeErrorCorrectionLevel errorCorrectionLevel = QrCodeErrorCorrectionLevel.LevelL)
    {
        var commandList = new List<byte>();
        commandList.AddRange(SetQrCodeModel(model));
        commandList.AddRange(SetQrCodeModuleSize(moduleSize));
        commandList.AddRange(SetQrCodeErrorCorrectionLevel(errorCorrectionLevel));
        commandList.AddRange(SetQrCodeContent(content));
        commandList.AddRange(PrintQrCodeContent());

        return commandList.ToArray();
    }

    private static IEnumerable<byte> SetQrCodeModel(QrCodeModel model)
    {
        var function = new TwoDimensionalSymbolFunctionId(QrCodeFunction.SetModel);
        // The model byte ('1' or '2') followed by 0.
        byte[]

        payload =
        [
            (byte)model,
            0x00
        ];

        return CreateTwoDimensionalSymbolCommand(function, TwoDimensionalSymbolType.QrCode, payload);
    }

    private static IEnumerable<byte> SetQrCodeModuleSize(QrCodeModuleSize qrModuleSize)
    {
        var function = new TwoDimensionalSymbolFunctionId(QrCodeFunction.SetModuleSize);
        byte[] payload = { (byte)qrModuleSize };
        return CreateTwoDimensionalSymbolCommand(function, TwoDimensionalSymbolType.QrCode, payload);
    }

    private static IEnumerable<byte> SetQrCodeErrorCorrectionLevel(QrCodeErrorCorrectionLevel errorCorrectionLevel)
    {
        var function = new TwoDimensionalSymbolFunctionId(QrCodeFunction.SetErrorCorrectionLevel);
        byte[] payload = { (byte)errorCorrectionLevel };
        return CreateTwoDimensionalSymbolCommand(function, TwoDimensionalSymbolType.QrCode, payload);
    }

    private static IEnumerable<byte> SetQrCodeContent(byte[] content)
    {
        Guard.IsNotNull(content);
        // Content must be 1 to 7089 bytes; a 0x30 byte is put in front before framing.
        Guard.HasSizeGreaterThanOrEqualTo(content, 1); Guard.HasSizeLessThanOrEqualTo(content, 7089);

        var function = new TwoDimensionalSymbolFunctionId(QrCodeFunction.SetSymbolStorage);
        var payload = new List<byte> { 0x30 };
        payload.AddRange(content);
        return CreateTwoDimensionalSymbolCommand(function, TwoDimensionalSymbolType.QrCode, payload);
    }

    private static IEnumerable<byte> PrintQrCodeContent()
    {
        var function = new TwoDimensionalSymbolFunctionId(QrCodeFunction.PrintSymbolStorage);
        var payload = new List<byte> { 0x30 };
        return CreateTwoDimensionalSymbolCommand(function, TwoDimensionalSymbolType.QrCode, payload);
    }

    /// <summary>
    /// Frames a payload as GS ( k pL pH cn fn payload, where the length counts cn, fn and the
    /// payload; example: a 300-byte payload gives 302, so pL = 46 and pH = 1.
    /// </summary>
    private static IEnumerable<byte> CreateTwoDimensionalSymbolCommand(
        TwoDimensionalSymbolFunctionId function,
        TwoDimensionalSymbolType symbolType,
        IEnumerable<byte> payload)
    {
        Guard.IsNotNull(payload);

        // Convert.ToUInt16 throws OverflowException above 65,535; the unchecked cast to short
        // keeps the same 16 bits for GetBytes.
        byte[] dataLengthBytes = BitConverter.GetBytes((short)Convert.ToUInt16(payload.Count() + 2));
        byte pL = dataLengthBytes[0];
        byte pH = dataLengthBytes[1];
        List<byte> command =
        [
            0x1D,
            0x28,
            0x6B,
            pL,
            pH,
            (byte)symbolType,
            function.Value
        ];
        command.AddRange(payload);

        return command;
    }

    /// <summary>
    /// GS v 0 m xL xH yL yH followed by raster data; width counts bytes per row, and each size goes
    /// as a low byte then a high byte. Example: 72 width bytes and 300 rows give xL = 72, xH = 0,
    /// yL = 44, yH = 1.
    /// </summary>
    public static byte[] PrintRasterBitImage(EscPosImage image, NVImageMode imageMode)
    {
        Guard.IsNotNull(image);

        short widthBytes = image.WidthBytes;
        int height = image.OriginalImage.Height; // Height in pixels, not in bytes.

        // An empty image throws before any command is built.
        if (widthBytes == 0 || height == 0)
            throw new InvalidOperationException("Image width or height is zero.");

        byte[] imageWidthBytes = BitConverter.GetBytes(widthBytes);
        byte xL = imageWidthBytes[0];
        byte xH = imageWidthBytes[1];
        // GetBytes on an int returns four bytes; only the first two are used as yL and yH.
        byte[] imageHeightBytes = BitConverter.GetBytes(height);
        byte yL = imageHeightBytes[0];
        byte yH = imageHeightBytes[1];

        List<byte> commandList =
        [
            0x1D,
            (byte)'v',
            0x30,
            (byte)imageMode,
            xL,
            xH,
            yL,
            yH
        ];

        // The image's raster bytes follow the eight-byte header in the order ToRasterFormatBytes
        // returns them.
        commandList.AddRange(image.ToRasterFormatBytes(128));

        return commandList.ToArray();
    }
}
