/*
 * Turns a receipt fragment into one in-memory buffer of ESC/POS printer commands. Render runs a
 * fixed sequence: base style and font, an optional stored logo, each block dispatched by its
 * runtime type, then a feed and partial cut. The font style and font are chosen once from the
 * options and shared by every method. Each block that changes style, inversion or alignment
 * restores them afterwards, so the next block starts from left-aligned base formatting. Subclasses
 * supply only the writer for the stream and may replace the logo step.
 */
using System.Text;
using App.Serialization;
using Conversions;
using WellaLio;
using WellaLio.Configuration;
using CyroRex.EscPos;
using WellaLio.Core.Printing;
using TextAlignment = WellaLio.Core.Printing.TextAlignment;
using PrintDocument = Conversions.PrintDocument;

namespace App.Printing;

internal abstract class EscPosRenderer : PrinterAdapter
{
	#region Fields

	private readonly PrinterOptionsBase config;
	/// <summary>
	/// Base style sent at the start and restored after every formatted text; it stays at its
	/// default unless the configured font is FontB.
	/// </summary>
	private readonly FontStyle fontStyle;
	private readonly CharacterFont font;

	/// <summary>
	/// Fixed number of lines fed before every paper cut, added to the configured
	/// FeedLinesAfterDocument.
	/// </summary>
	private const int QrFeedLines = 5;

	#endregion Fields

	protected abstract EscPosWriter CreateWriter(Stream stream);

	#region Constructors (1)

	/// <summary>
	/// An unknown font value throws here through ToCharacterFont, so bad options fail before any
	/// rendering.
	/// </summary>
	public EscPosRenderer(PrinterOptionsBase config)
	{
		this.config = config ?? throw new ArgumentNullException(nameof(config));
		if (config.Font == EscPosFont.FontB)
			fontStyle = FontStyle.CharacterFontB;
		font = config.Font.ToCharacterFont();
	}

	#endregion Constructors

	#region Properties - Metadata (1)

	/// <summary>
	/// Reports a monospace layout using the same CharactersPerLine that sizes separator and title
	/// lines.
	/// </summary>
	public override PrinterTextInfo? Text => new PrinterTextInfo(PrinterTextLayout.Monospace, (uint)config.CharactersPerLine);

	#endregion Properties

	#region Methods

	/// <summary>
	/// The writer is disposed before the document is built, and the MemoryStream is handed over
	/// with ownership, so it lives until the returned document is disposed.
	/// </summary>
	public override PrintDocument Render(ReceiptDocumentFragment document)
	{
		var stream = new MemoryStream(512);
		using (EscPosWriter printer = CreateWriter(stream))
		{
			PrintHeader(printer);
			WriteLogo(printer);
			foreach (IReceiptDocumentBlock block in document.Blocks)
			{
				PrintDocumentBlock(printer, block);
			}
			PrintFooter(printer);
		}
		return new RawPrintDocument(stream, true);
	}

	private void PrintHeader(EscPosWriter printer)
	{
		// FontC is not expressed in fontStyle, so it is selected by a separate command after every
		// style command.
		printer.SendCommand(EscPosPrinter.SetFontStyle(fontStyle));
		if (font == CharacterFont.FontC)
			printer.SendCommand(EscPosPrinter.SetCharacterFont(CharacterFont.FontC));
	}

	protected virtual void WriteLogo(EscPosWriter printer)
	{
		ILogo logo = config.Logo;
		// The logo prints only when it is enabled and stored at a positive address, always
		// centered, through the same path as image blocks.
		if (logo.Enabled && logo.MemoryAddress > 0)
		{
			var imageInfo = new EscPosReceiptDocumentImage((int)logo.MemoryAddress, logo.Size, TextAlignment.Center);
			PrintImage(printer, imageInfo);
		}
	}

	private void PrintDocumentBlock(EscPosWriter printer, IReceiptDocumentBlock block)
	{
		// A paper-cut block runs the full footer, so a mid-receipt cut also feeds lines. Unknown
		// block types throw NotImplementedException, and so does a null block, with an empty type
		// name in the message.
		switch (block)
		{
			case TextElement text:
				PrintText(printer, text);
				return;

			case TitleDocumentText title:
				PrintDocumentHeader(printer, title);
				return;

			case SeparatorLineReceiptDocumentBlock:
				PrintSeparatorLine(printer);
				return;

			case PaperCutReceiptDocumentBlock:
				PrintFooter(printer);
				return;

			case MarginReceiptDocumentBlock:
				PrintMargin(printer);
				return;

			case ReceiptDocumentQrCode qrCode:
				PrintQrCode(printer, qrCode);
				return;

			case BarcodeReceiptDocumentBlock barcode:
				PrintBarcode(printer, barcode);
				return;

			case EscPosReceiptDocumentImage imageInfo:
				PrintImage(printer, imageInfo);
				return;

			default:
				throw new NotImplementedException($"Cannot print a receipt block of type '{block?.GetType().FullName}'.");
		}
	}

	private void PrintText(EscPosWriter printer, TextElement text)
	{
		(string output, TextFormats format, TextAlignment alignment) = text;

		// Formatting wraps exactly one WriteLine and is undone right after, so it never leaks into
		// the next block.
		SetFormattingIfRequired(printer, format, alignment);
		printer.WriteLine(output);
		ResetFormattingIfRequired(printer, format, alignment);
	}

	private void SetFormattingIfRequired(EscPosWriter printer, TextFormats format, TextAlignment alignment)
	{
		if (format != TextFormats.None)
		{
			// Adds the requested flags to the base style, e.g. a FontB receipt with Bold gives
			// CharacterFontB | Emphasized.
			FontStyle newStyle = fontStyle | format.ToFontStyle();
			printer.SendCommand(EscPosPrinter.SetFontStyle(newStyle));
			if (font == CharacterFont.FontC)
				printer.SendCommand(EscPosPrinter.SetCharacterFont(CharacterFont.FontC));

			// Inversion has no style flag; it is switched by its own command, and only when the
			// options allow it.
			if (format.HasFlag(TextFormats.Inverted) && config.AllowInversion)
				printer.SendCommand(EscPosPrinter.WhiteBlackPrintingMode(true));
		}
		if (alignment != TextAlignment.Left)
		{
			printer.SendCommand(EscPosPrinter.SetTextAlignment(alignment.ToTextAlignment()));
		}
	}

	private void ResetFormattingIfRequired(EscPosWriter printer, TextFormats format, TextAlignment alignment)
	{
		if (format != TextFormats.None)
		{
			// Restores the base style rather than clearing it, so a FontB receipt stays in FontB.
			printer.SendCommand(EscPosPrinter.SetFontStyle(fontStyle));
			if (font == CharacterFont.FontC)
				printer.SendCommand(EscPosPrinter.SetCharacterFont(CharacterFont.FontC));

			if (format.HasFlag(TextFormats.Inverted) && config.AllowInversion)
				printer.SendCommand(EscPosPrinter.WhiteBlackPrintingMode(false));
		}
		if (alignment != TextAlignment.Left)
		{
			// Left is the resting alignment, so only a non-left block needs to switch back.
			printer.SendCommand(EscPosPrinter.SetTextAlignment(CyroRex.EscPos.TextAlignment.Left));
		}
	}

	private void PrintDocumentHeader(EscPosWriter printer, TitleDocumentText header)
	{
		string title = "[" + header.Title + "]";
		// Example: title "Total" becomes "[Total]" (7 characters); at 32 per line it gets 25
		// dashes. A title as long as the line or longer gets no dashes.
		var sepLength = Math.Max(0, config.CharactersPerLine - title.Length);
		var sep = new string('-', sepLength);
		printer.WriteLine(title + sep);
	}

	private void PrintSeparatorLine(EscPosWriter printer)
	{
		var str = new string('-', config.CharactersPerLine);
		printer.WriteLine(str);
	}

	private void PrintMargin(EscPosWriter printer)
	{
		// WriteLine with a null string is the spacer used here and around codes and images.
		printer.WriteLine((string) null);
	}

	private void PrintQrCode(EscPosWriter printer, ReceiptDocumentQrCode qrCode)
	{
#pragma warning disable IDE0039 // Use local function
		var printQrCode = (byte[] info) => printer.SendCommand(info);
#pragma warning restore IDE0039 // Use local function

		var content = qrCode.Content;

		Encoding encoding = printer.Encoding;
		byte[] command;
		// An undefined mode throws before anything is written for this block.
		switch (config.QrCode.Mode)
		{
			case EscPosQrCodeMode.EscPos:
				command = content.ToEscPosQrBytes(encoding);
				break;

			case EscPosQrCodeMode.Bitmap:
				command = content.ToBitmapQrBytes(encoding);
				break;

			case EscPosQrCodeMode.Sanei:
				command = content.ToSaneiQrBytes(encoding);
				break;

			case EscPosQrCodeMode.Masung:
				command = content.ToMasungQrBytes(encoding);
				break;

			default:
				throw new InvalidOperationException("Undefined value for EscPosQrCodeMode");
		}

		bool enableMargins = config.QrCode.EnableMargin;
		if (enableMargins)
			printer.WriteLine((string) null);

		printer.SendCommand(EscPosPrinter.SetTextAlignment(qrCode.Alignment.ToTextAlignment()));
		printQrCode(command);
		printer.SendCommand(EscPosPrinter.SetTextAlignment(CyroRex.EscPos.TextAlignment.Left));

		if (enableMargins)
			printer.WriteLine((string) null);
	}

	private void PrintBarcode(EscPosWriter printer, BarcodeReceiptDocumentBlock barcode)
	{
		// Barcode spacing follows the QR code margin option.
		bool enableMargins = config.QrCode.EnableMargin;
		if (enableMargins)
			printer.WriteLine((string) null);

		printer.SendCommand(EscPosPrinter.SetTextAlignment(CyroRex.EscPos.TextAlignment.Center));

		BarcodeHRIPostion hriPosition = barcode.Barcode.HriPosition.ToHriPosition();
		// Height is clamped to a byte: 300 dots becomes 255, a negative height 0.
		byte height = barcode.Barcode.HeightInDots.ToByte();
		CyroRex.EscPos.BarcodeElementWidth width = barcode.Barcode.ElementWidth.ToElementWidth();
		// Settings go out before the print command they apply to; the barcode is always centered.
		printer.SendCommand(EscPosPrinter.SetBarcodeHRIPosition(hriPosition));
		printer.SendCommand(EscPosPrinter.SetBarcodeHeight(height));
		printer.SendCommand(EscPosPrinter.SetBarcodeWidth(width));
		printer.SendCommand(EscPosPrinter.PrintBarcode(barcode.Barcode.ToBarcode(printer.Encoding)));
		printer.SendCommand(EscPosPrinter.SetTextAlignment(CyroRex.EscPos.TextAlignment.Left));

		if (enableMargins)
			printer.WriteLine((string) null);
	}

	private void PrintImage(EscPosWriter printer, EscPosReceiptDocumentImage imageInfo)
	{
		TextAlignment alignment = imageInfo.Alignment;
		var address = (byte)imageInfo.Address;
		NVImageMode size = imageInfo.Size.ToNvImageMode();
		if (alignment != TextAlignment.Left)
		{
			printer.SendCommand(EscPosPrinter.SetTextAlignment(alignment.ToTextAlignment()));
		}
		// Prints an image already stored in printer memory at the given address, then writes a
		// spacer line.
		printer.SendCommand(EscPosPrinter.PrintNVImage(address, size));
		if (alignment != TextAlignment.Left)
		{
			printer.SendCommand(EscPosPrinter.SetTextAlignment(CyroRex.EscPos.TextAlignment.Left));
		}
		printer.WriteLine((string) null);
	}

	private void PrintFooter(EscPosWriter printer)
	{
		// Feed is 5 plus the configured lines, clamped: 5 + 3 gives 8, while 5 + 300 gives 255.
		var feedLines = (QrFeedLines + config.FeedLinesAfterDocument).ToByte();
		printer.SendCommand(EscPosPrinter.FeedLines(feedLines));
		printer.SendCommand(EscPosPrinter.PaperCut(PaperCutMode.PartialCut));
	}

	#endregion Methods
}
