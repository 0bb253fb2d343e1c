/*
 * Builds an ESC/POS print job in memory. Each write method appends printer command bytes to one
 * MemoryStream, and BeginDocument hands out a copy of everything written so far as a PrintBuffer.
 * PrepareDocument belongs first because it resets the printer and then sets the code table, font
 * and drawer state. Text, QR code, barcode and logo writes follow, and FinishDocument adds the
 * feed and cut. Font, encoding, QR mode, inversion and feed counts all come from the
 * PrinterProfile given at construction.
 */
using System;
using System.IO;
using System.Text;

using App.Receipts.Printing;
using App.Resources;
using CyroRex.EscPos;
using CyroRex.EscPos.Models;
using WellaLio.Core.Printing;
using WellaLio.Core.Printing.Models;
using WellaLio.Infrastructure.Printing.Configuration;

using EscPosTextAlignment = CyroRex.EscPos.TextAlignment;
using TextAlignment = WellaLio.Core.Printing.TextAlignment;

namespace EscPosRendering
{
	internal class EscPosDocumentWriter : IDocumentPrinter<PrintBuffer>, IReceiptPrinter, IDisposable
	{
		/// <summary>
		/// Single append-only buffer for the whole job; GetStream seeks to its end before each
		/// write, so a position change elsewhere never causes bytes to be overwritten.
		/// </summary>
		private readonly MemoryStream _stream;
		/// <summary>
		/// Base style that is merged into every formatted write and restored afterwards; it is set
		/// only for Font B and otherwise keeps the enum's default value.
		/// </summary>
		private readonly FontStyle _fontStyle;
		private readonly CharacterFont _characterFont;
		private readonly PrinterProfile _profile;
		private readonly IFormatProvider _formatProvider;
		private readonly Encoding _encoding;
		private bool _disposed;

		public EscPosDocumentWriter(IFormatProvider formatProvider, PrinterProfile profile)
		{
			_formatProvider = formatProvider ?? throw new ArgumentNullException(StringTable.GetString98());
			_profile = profile ?? throw new ArgumentOutOfRangeException(StringTable.GetString99());
			_encoding = profile.Encoding;
			_stream = new MemoryStream();

			if (profile.Font == EscPosFont.FontB)
			{
				_fontStyle = FontStyle.CharacterFontB;
			}

			// Font C has no font-style flag here, so it is kept separately and re-sent with
			// SetCharacterFont wherever the style is set.
			_characterFont = EscPosFontMapper.ToCharacterFont(profile.Font);
		}

		protected PrinterProfile Profile => _profile;

		public IFormatProvider FormatProvider => _formatProvider;

		protected Encoding Encoding => _encoding;

		public uint CharactersPerLine => Profile.CharactersPerLine;

		/// <summary>
		/// Writes only a carriage return and line feed (bytes 13 and 10), which ends the current
		/// line; the actual paper cut is issued by Flush. Callers use it for line ends and vertical
		/// spacing.
		/// </summary>
		public void CutPaper()
		{
			MemoryStream stream = GetStream();
			stream.WriteByte(13);
			stream.WriteByte(10);
		}

		/// <summary>
		/// Prints a QR code centred, then restores left alignment, which the rest of the writer
		/// treats as the resting state. The render path is picked from the profile's QR mode, and
		/// an unknown mode throws before any byte is written. With margins enabled, a line break is
		/// added before and after the code.
		/// </summary>
		public void WriteDocument(NonEmptyText qrCode)
		{
			if (qrCode is null)
			{
				throw new ArgumentNullException(StringTable.GetString8());
			}

			byte[] bytes;
			QrCodeSettings qrCodeSettings = Profile.QrCode;

			switch (qrCodeSettings.Mode)
			{
				case EscPosQrCodeMode.EscPos:
					bytes = GetEscPosQrCodeBytes(qrCode);
					break;
				case EscPosQrCodeMode.Bitmap:
					bytes = GetBitmapQrCodeBytes(qrCode);
					break;
				case EscPosQrCodeMode.Sanei:
					bytes = GetSaneiQrCodeBytes(qrCode);
					break;
				default:
					throw new InvalidOperationException(StringTable.GetString100());
			}

			bool enableMargin = qrCodeSettings.EnableMargin;

			if (enableMargin)
			{
				CutPaper();
			}

			WriteBytes(EscPosPrinter.SetTextAlignment(EscPosTextAlignment.Center));
			WriteBytes(bytes);
			WriteBytes(EscPosPrinter.SetTextAlignment(EscPosTextAlignment.Left));

			if (enableMargin)
			{
				CutPaper();
			}
		}

		private byte[] GetEscPosQrCodeBytes(NonEmptyText qrCode)
		{
			if (qrCode is null)
			{
				throw new ArgumentNullException(StringTable.GetString8());
			}

			// Native printer QR command: the text is encoded with the profile encoding and printed
			// as model 2, module size 6, error correction level Q.
			return EscPosPrinter.PrintQrCode(Encoding.GetBytes((string)qrCode), QrCodeModel.Model2, QrCodeModuleSize.Size6,
				QrCodeErrorCorrectionLevel.LevelQ);
		}

		private byte[] GetBitmapQrCodeBytes(NonEmptyText qrCode)
		{
			if (qrCode is null)
			{
				throw new ArgumentNullException(StringTable.GetString8());
			}

			// Renders the QR code to a BMP image on this side and sends it as a raster bit image
			// instead of a printer QR command.
			return EscPosPrinter.PrintRasterBitImage(new EscPosImage(QrCodeImageExtensions.ToBmpStream(qrCode).ToArray()), NVImageMode.Normal);
		}

		private byte[] GetSaneiQrCodeBytes(NonEmptyText qrCode)
		{
			if (qrCode is null)
			{
				throw new ArgumentNullException(StringTable.GetString8());
			}

			// Uses the Sanei command set instead of the standard ESC/POS QR command, with error
			// correction level H.
			return SaneiPrinter.PrintQrCode(Encoding.GetBytes((string)qrCode), 10, SaneiQrCodeCorrectionLevel.H);
		}

		/// <summary>
		/// Same centring and margin handling as WriteDocument; barcodes reuse the QR code margin
		/// flag, since the profile has no separate barcode setting.
		/// </summary>
		public void WriteBlock(BarcodeData barcode)
		{
			if (barcode is null)
			{
				throw new ArgumentNullException(StringTable.GetString101());
			}

			bool enableMargin = Profile.QrCode.EnableMargin;

			if (enableMargin)
			{
				CutPaper();
			}

			byte[] bytes = BarcodeEscPosConverter.ToEscPosBytes(barcode, Encoding);

			WriteBytes(EscPosPrinter.SetTextAlignment(EscPosTextAlignment.Center));
			WriteBytes(bytes);
			WriteBytes(EscPosPrinter.SetTextAlignment(EscPosTextAlignment.Left));

			if (enableMargin)
			{
				CutPaper();
			}
		}

		/// <summary>
		/// Each call prints one line: formatting is applied, the encoded text is written, a line
		/// break is added, and then the formatting is undone, so formats do not carry into the next
		/// call.
		/// </summary>
		public void WriteText(string text, TextFormats? formats = null, TextAlignment? alignment = null)
		{
			if (text is null)
			{
				throw new ArgumentNullException(StringTable.GetString54());
			}

			ApplyFormatting(formats, alignment);

			byte[] bytes = Encoding.GetBytes(text);
			GetStream().Write(bytes, 0, bytes.Length);

			CutPaper();
			ResetFormatting(formats, alignment);
		}

		private void ApplyFormatting(TextFormats? formats, TextAlignment? alignment)
		{
			TextFormats format = formats.GetValueOrDefault();

			if (format != TextFormats.None)
			{
				// The profile's base style is ORed in, so for example Font B stays selected while
				// bold is added.
				FontStyle fontStyle = _fontStyle | TextFormatExtensions.ToEscPosFontStyle(format);
				WriteBytes(EscPosPrinter.SetFontStyle(fontStyle));

				if (_characterFont == CharacterFont.FontC)
				{
					WriteBytes(EscPosPrinter.SetCharacterFont(CharacterFont.FontC));
				}

				// Inverted text is emitted only when the profile allows inversion; otherwise the
				// flag is ignored.
				if (format.HasFlag(TextFormats.Inverted) && Profile.AllowInversion)
				{
					WriteBytes(EscPosPrinter.WhiteBlackPrintingMode(true));
				}
			}

			TextAlignment textAlignment = alignment.GetValueOrDefault();

			if (textAlignment != TextAlignment.Left)
			{
				WriteBytes(EscPosPrinter.SetTextAlignment(TextAlignmentMapper.ToEscPosAlignment(textAlignment)));
			}
		}

		/// <summary>
		/// Mirrors ApplyFormatting: it restores the base style, re-sends Font C, switches inversion
		/// off and returns to left alignment, each only when the matching change could have been
		/// made.
		/// </summary>
		private void ResetFormatting(TextFormats? formats, TextAlignment? alignment)
		{
			if (formats.HasValue && formats.Value != TextFormats.None)
			{
				WriteBytes(EscPosPrinter.SetFontStyle(_fontStyle));

				if (_characterFont == CharacterFont.FontC)
				{
					WriteBytes(EscPosPrinter.SetCharacterFont(CharacterFont.FontC));
				}

				if (formats.Value.HasFlag(TextFormats.Inverted) && Profile.AllowInversion)
				{
					WriteBytes(EscPosPrinter.WhiteBlackPrintingMode(false));
				}
			}

			if (alignment.HasValue && alignment.Value != TextAlignment.Left)
			{
				WriteBytes(EscPosPrinter.SetTextAlignment(EscPosTextAlignment.Left));
			}
		}

		public void Initialize()
		{
			// Prints a dashed rule exactly one line wide, e.g. 32 characters per line gives 32
			// dashes followed by a line break.
			string separator = new string('-', (int)Profile.CharactersPerLine);
			WriteText(separator, null, null);
		}

		/// <summary>
		/// memoryAddress is cast to byte, so values above 255 wrap (257 becomes 1). Alignment
		/// returns to left afterwards, and a line break follows the image.
		/// </summary>
		public void PrintLogo(int memoryAddress, LogoSize size = default(LogoSize), TextAlignment alignment = TextAlignment.Center)
		{
			if (alignment != TextAlignment.Left)
			{
				WriteBytes(EscPosPrinter.SetTextAlignment(TextAlignmentMapper.ToEscPosAlignment(alignment)));
			}

			WriteBytes(EscPosPrinter.PrintNVImage((byte)memoryAddress, LogoSizeMapper.ToNVImageMode(size)));

			if (alignment != TextAlignment.Left)
			{
				WriteBytes(EscPosPrinter.SetTextAlignment(EscPosTextAlignment.Left));
			}

			CutPaper();
		}

		public void PrepareDocument()
		{
			// InitPrinter resets the printer to its defaults, so it must precede the code table,
			// font and drawer commands, which it would otherwise clear.
			WriteBytes(EscPosPrinter.InitPrinter);

			// The profile's table number is cast directly to the library enum, so it must follow
			// the printer's own numbering.
			CharacterCodeTables codeTable = (CharacterCodeTables)Profile.CodePageTableNumber;
			WriteBytes(EscPosPrinter.SetCharacterCodeTable(codeTable));
			WriteBytes(EscPosPrinter.SetFontStyle(_fontStyle));

			if (_characterFont == CharacterFont.FontC)
			{
				WriteBytes(EscPosPrinter.SetCharacterFont(CharacterFont.FontC));
			}

			DrawerSettings drawer = Profile.Drawer;

			if (drawer.OpenDrawer)
			{
				// The drawer pulse is queued with the document bytes, so it fires when the job is
				// sent, not at this call.
				WriteBytes(EscPosPrinter.OpenDrawer(drawer.Connector, 50, 250));
			}

			LogoSettings logo = Profile.Logo;

			// Address 0 counts as no logo, so a logo is printed only when it is enabled and stored
			// at address 1 or above.
			if (logo?.PrintLogo == true && logo.LogoMemoryAddress > 0)
			{
				PrintLogo(logo.LogoMemoryAddress, logo.LogoSize, TextAlignment.Center);
			}
		}

		/// <summary>
		/// Adds FeedLinesCount line breaks, then Flush adds a fixed 5-line feed and a partial cut;
		/// e.g. FeedLinesCount 3 yields three CR LF pairs before that feed.
		/// </summary>
		public void FinishDocument()
		{
			for (int i = 0; i < Profile.FeedLinesCount; i++)
			{
				CutPaper();
			}

			Flush();
		}

		private MemoryStream GetStream()
		{
			_stream.Seek(0L, SeekOrigin.End);
			return _stream;
		}

		/// <summary>
		/// Returns a snapshot copy of all bytes written so far; later writes still append and do
		/// not alter the returned buffer. The position reset has no effect on the copy, because
		/// ToArray copies the whole stream regardless of position.
		/// </summary>
		public PrintBuffer BeginDocument()
		{
			MemoryStream stream = _stream;
			stream.Position = 0L;
			return new PrintBuffer(stream.ToArray());
		}

		protected void WriteBytes(byte[] bytes)
		{
			if (bytes is null)
			{
				throw new ArgumentNullException(StringTable.GetString102());
			}

			GetStream().Write(bytes, 0, bytes.Length);
		}

		public void Flush()
		{
			WriteBytes(EscPosPrinter.FeedLines(5));
			WriteBytes(EscPosPrinter.PaperCut(PaperCutMode.PartialCut));
		}

		/// <summary>
		/// Exposes the same snapshot through the IReceiptPrinter interface.
		/// </summary>
		IStreamWriter IReceiptPrinter.BeginDocument()
		{
			return BeginDocument();
		}

		/// <summary>
		/// Releases the stream only once, and repeated calls do nothing; further writes then reach
		/// a disposed MemoryStream, which throws.
		/// </summary>
		protected virtual void Dispose2(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
					_stream.Dispose();
				}

				_disposed = true;
			}
		}

		public void Dispose()
		{
			Dispose2(true);
		}
	}
}
