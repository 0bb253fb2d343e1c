/*
 * Converts the application's printing values into CyroRex.EscPos types and ready-made command
 * bytes for EscPosRenderer. Most helpers are one-to-one switches over an enum that throw for any
 * value they do not list, so a new enum member needs a matching case here. ToByte clamps integers
 * used as byte-sized command arguments. The QR helpers each produce a complete command for one
 * printer dialect, encoding the text with the caller's Encoding where they send text bytes.
 */
using System.Text;
using App.Serialization;
using Keys;
using WellaLio;
using CyroRex.EscPos;
using CyroRex.EscPos.Models;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Bmp;
using WellaLio.Core.Printing;
using WellaLio.Core.Printing.Models;
using WellaLio.Core.Data;
using WellaLio.Configuration;
using BarcodeElementWidth = WellaLio.Core.Printing.Models.BarcodeElementWidth;
using BarcodeType = WellaLio.Core.Printing.Models.BarcodeType;
using TextAlignment = WellaLio.Core.Printing.TextAlignment;

namespace Conversions;

#pragma warning disable 1591 // Missing XML comment for publicly visible type or member

internal static class BarcodeExtensions2
{
	/// <summary>
	/// The content is encoded with the printer's encoding before the type is chosen, so every
	/// barcode type receives the bytes that encoding yields for the text.
	/// </summary>
	public static CyroRex.EscPos.Models.Barcode ToBarcode(this Barcode2 source, Encoding encoding)
	{
		var content = encoding.GetBytes(source.Content);
		CyroRex.EscPos.Models.Barcode barcode;
		switch (source.Type)
		{
			case BarcodeType.EAN8:
				barcode = new EAN8Barcode(content);
				break;

			case BarcodeType.EAN13:
				barcode = new EAN13Barcode(content);
				break;

			case BarcodeType.Code128:
				// Code128 always uses character set CodeA here.
				barcode = new Code128Barcode(content, CyroRex.EscPos.Code128BarcodeCharacterSet.CodeA);
				break;

			case BarcodeType.Code39:
				barcode = new Code39Barcode(content);
				break;

			case BarcodeType.Code93:
				barcode = new Code93Barcode(content);
				break;

			// Itf14 is printed with the generic ITF barcode type.
			case BarcodeType.Itf14:
				barcode = new ITFBarcode(content);
				break;

			default:
				throw new NotImplementedException($"Unsupported {nameof(source.Type)} value '{source.Type}'");
		}
		return barcode;
	}

	/// <summary>
	/// Maps by matching name; the renderer sends the result before the barcode it applies to.
	/// </summary>
	public static BarcodeHRIPostion ToHriPosition(this BarcodeHriPosition position)
	{
		BarcodeHRIPostion bp;
		switch (position)
		{
			case BarcodeHriPosition.None:
				bp = BarcodeHRIPostion.None;
				break;

			case BarcodeHriPosition.Below:
				bp = BarcodeHRIPostion.Below;
				break;

			case BarcodeHriPosition.Above:
				bp = BarcodeHRIPostion.Above;
				break;

			case BarcodeHriPosition.Both:
				bp = BarcodeHRIPostion.Both;
				break;

			default:
				throw new NotImplementedException($"Unsupported {nameof(position)} value '{position}'");
		}
		return bp;
	}

	/// <summary>
	/// The six widths map by name; any other value throws.
	/// </summary>
	public static CyroRex.EscPos.BarcodeElementWidth ToElementWidth(this BarcodeElementWidth width)
	{
		CyroRex.EscPos.BarcodeElementWidth ew;
		switch (width)
		{
			case BarcodeElementWidth.UltraThin:
				ew = CyroRex.EscPos.BarcodeElementWidth.UltraThin;
				break;

			case BarcodeElementWidth.Thin:
				ew = CyroRex.EscPos.BarcodeElementWidth.Thin;
				break;

			case BarcodeElementWidth.Semithin:
				ew = CyroRex.EscPos.BarcodeElementWidth.Semithin;
				break;

			case BarcodeElementWidth.Normal:
				ew = CyroRex.EscPos.BarcodeElementWidth.Normal;
				break;

			case BarcodeElementWidth.Semithick:
				ew = CyroRex.EscPos.BarcodeElementWidth.Semithick;
				break;

			case BarcodeElementWidth.Thick:
				ew = CyroRex.EscPos.BarcodeElementWidth.Thick;
				break;

			default:
				throw new NotImplementedException($"Unsupported {nameof(width)} value '{width}'");
		}
		return ew;
	}

}

internal static class DrawerPinExtensions
{
	#region DrawerPin

	/// <summary>
	/// Only pins 2 and 5 are supported; any other value throws.
	/// </summary>
	public static DrawerConnector ToDrawerConnector(this DrawerPin pin)
	{
		DrawerConnector connector;
		switch (pin)
		{
			case DrawerPin.Pin2:
				connector = DrawerConnector.ConnectorPin2;
				break;

			case DrawerPin.Pin5:
				connector = DrawerConnector.ConnectorPin5;
				break;

			default:
				throw new NotImplementedException($"Unsupported {nameof(pin)} value '{pin}'.");
		}
		return connector;
	}
	#endregion
}

internal static class FontExtensions
{
	#region EscPosFont

	/// <summary>
	/// Unlike the other mappers, this throws ArgumentOutOfRangeException. It runs in the
	/// EscPosRenderer constructor, so an invalid font fails when the renderer is created.
	/// </summary>
	public static CharacterFont ToCharacterFont(this EscPosFont font)
	{
		CharacterFont ft;
		switch (font)
		{
			case EscPosFont.FontA:
				ft = CharacterFont.FontA;
				break;

			case EscPosFont.FontB:
				ft = CharacterFont.FontB;
				break;

			case EscPosFont.FontC:
				ft = CharacterFont.FontC;
				break;

			default:
				throw new ArgumentOutOfRangeException($"Invalid {nameof(EscPosFont)} value '{font}'");
		}
		return ft;
	}
	#endregion
}

internal static class ByteClampExtensions
{
	/// <summary>
	/// Saturates instead of wrapping: 300 gives 255, -3 gives 0 and 8 stays 8, whereas a plain cast
	/// would turn 300 into 44.
	/// </summary>
	public static byte ToByte(this int value)
	{
		var b = value >= byte.MaxValue ? byte.MaxValue : value <= byte.MinValue ? byte.MinValue : (byte)value;
		return b;
	}
}

internal static class LogoSizeExtensions
{
	#region LogoSize

	/// <summary>
	/// Maps a logo size to the NV image print mode; it serves both the configured logo and image
	/// blocks.
	/// </summary>
	public static NVImageMode ToNvImageMode(this LogoSize size)
	{
		NVImageMode nv;
		switch (size)
		{
			case LogoSize.Normal:
				nv = NVImageMode.Normal;
				break;

			case LogoSize.DoubleWidth:
				nv = NVImageMode.DoubleWidth;
				break;

			case LogoSize.DoubleHeight:
				nv = NVImageMode.DoubleHeight;
				break;

			case LogoSize.Quadruple:
				nv = NVImageMode.Quadruple;
				break;

			default:
				throw new NotImplementedException($"Invalid {nameof(LogoSize)} value: {size}");
		}
		return nv;
	}

	#endregion
}

internal static class QrCodeExtensions
{
	#region QrCodeText

	/// <summary>
	/// Both arguments are null-checked before the text is encoded into a native QR command with
	/// fixed Model2, module size 6 and error correction level M.
	/// </summary>
	public static byte[] ToEscPosQrBytes(this NonEmptyString content, Encoding encoding)
	{
		if (encoding == null)
			throw new ArgumentNullException(nameof(encoding));

		if (content == null)
			throw new ArgumentNullException(nameof(content));

		var printCommand = EscPosPrinter.PrintQrCode(encoding.GetBytes((string)content),
			QrCodeModel.Model2,
			QrCodeModuleSize.Size6,
			QrCodeErrorCorrectionLevel.LevelM
		);
		return printCommand;
	}

	public static byte[] ToBitmapQrBytes(this NonEmptyString content, Encoding encoding)
	{
		if (encoding == null)
			throw new ArgumentNullException(nameof(encoding));
		if (content == null)
			throw new ArgumentNullException(nameof(content));

		// The QR code is drawn as a picture and sent as a raster bit image at normal size rather
		// than as a QR command.
		var printCommand = EscPosPrinter.PrintRasterBitImage(new EscPosImage(content.ImageBitmap()), NVImageMode.Normal);
		return printCommand;
	}

	/// <summary>
	/// Returns BMP file bytes: the image from ToQrImage is saved as BMP into memory, and both image
	/// and stream are disposed before the array is returned.
	/// </summary>
	private static byte[] ImageBitmap(this NonEmptyString content)
	{
		var command = default(byte[]);
		using (var image = App.Serialization.QrCodeExtensions.ToQrImage(content, 6, 4))
		{
			using var stream = new MemoryStream();
			var options = new BmpEncoder();
			image.SaveAsBmp(stream, options);
			command = stream.ToArray();
		}
		return command;
	}

	public static byte[] ToSaneiQrBytes(this NonEmptyString content, Encoding encoding)
	{
		if (encoding == null)
			throw new ArgumentNullException(nameof(encoding));
		if (content == null)
			throw new ArgumentNullException(nameof(content));

		// Sanei dialect, with the fixed argument 10 and correction level Q.
		var printCommand = SaneiPrinter.PrintQrCode(encoding.GetBytes((string)content),
			10,
			SaneiQrCodeCorrectionLevel.Q);
		return printCommand;
	}

	public static byte[] ToMasungQrBytes(this NonEmptyString content, Encoding encoding)
	{
		if (encoding == null)
			throw new ArgumentNullException(nameof(encoding));
		if (content == null)
			throw new ArgumentNullException(nameof(content));

		// Masung dialect, with three fixed numeric arguments passed through unchanged.
		var printCommand = MasungPrinter.PrintQrCode(encoding.GetBytes((string)content),
			1,
			3,
			5);
		return printCommand;
	}
	#endregion QrCodeText
}

internal static class TextAlignmentExtensions
{
	#region TextAlignment

	/// <summary>
	/// The three alignments map by name; any other value throws.
	/// </summary>
	public static CyroRex.EscPos.TextAlignment ToTextAlignment(this TextAlignment alignment)
	{
		switch (alignment)
		{
			case TextAlignment.Left:
				return CyroRex.EscPos.TextAlignment.Left;

			case TextAlignment.Center:
				return CyroRex.EscPos.TextAlignment.Center;

			case TextAlignment.Right:
				return CyroRex.EscPos.TextAlignment.Right;

			default:
				throw new NotImplementedException($"Invalid {nameof(TextAlignment)} value: {alignment}");
		}
	}
	#endregion
}

internal static class TextFormatExtensions2
{
	#region TextFormats

	/// <summary>
	/// Combines flags one by one: Bold | Underlined gives Emphasized | Underline, and None gives
	/// the empty style. Inverted is not mapped; the renderer switches it with a separate command.
	/// </summary>
	public static CyroRex.EscPos.FontStyle ToFontStyle(this TextFormats formats)
	{
		CyroRex.EscPos.FontStyle style = default;
		if (formats.HasFlag(TextFormats.Bold))
			style |= CyroRex.EscPos.FontStyle.Emphasized;

		if (formats.HasFlag(TextFormats.DoubleHeight))
			style |= CyroRex.EscPos.FontStyle.DoubleHeight;

		if (formats.HasFlag(TextFormats.DoubleWidth))
			style |= CyroRex.EscPos.FontStyle.DoubleWidth;

		if (formats.HasFlag(TextFormats.Underlined))
			style |= CyroRex.EscPos.FontStyle.Underline;

		return style;
	}
	#endregion TextFormats
}

#pragma warning restore 1591 // Missing XML comment for publicly visible type or member
