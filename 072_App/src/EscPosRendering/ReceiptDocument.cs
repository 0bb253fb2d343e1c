/*
 * Renders receipt content onto a PDF as fixed-width text lines, rules and images, using a vertical
 * cursor that moves down each page. When the next item would cross the bottom margin, a new page
 * starts. The static constructor installs a process-wide font resolver before any font is built.
 * Each instance opens its first page in its constructor so that the text width can be measured.
 * Drawing calls advance currentY, metadata calls write into the document's info dictionary, and
 * BeginDocument serialises everything drawn so far into a memory-backed output file.
 */
#pragma warning disable MA0048
#pragma warning disable MA0034
using System;
using System.Globalization;
using System.IO;

using App.Receipts.Printing;
using App.Resources;

using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using WellaLio.Core.Printing.Models;
using Protocol;

using PdfSharpCore;
using PdfSharpCore.Drawing;
using PdfSharpCore.Fonts;
using PdfSharpCore.Pdf;

namespace EscPosRendering;

sealed class ReceiptDocument: IDocumentPrinter<PdfOutputFile>, IReceiptPrinter, IDisposable
{
	/// <summary>
	/// Page being drawn on; Flush replaces it each time a new page starts.
	/// </summary>
	private PdfPage? currentPage;

	/// <summary>
	/// Drawing surface for currentPage; it is null until the constructor's Flush call, hence the
	/// null-forgiving uses elsewhere.
	/// </summary>
	private XGraphics? graphics;

	/// <summary>
	/// Top of the next line, in points from the page top; it is reset to Margin on each new page
	/// and advanced by every drawing call.
	/// </summary>
	private double currentY;

	private static readonly string FontName;

	private static readonly XFont StandardFont;

	private readonly PdfDocument document;

	private readonly PageSize pageSize;

	private readonly PageOrientation pageOrientation;

	/// <summary>
	/// Width of 42 spaces in the standard font, measured once; it sets the length of rule lines and
	/// the span across which the logo is centred.
	/// </summary>
	private readonly XSize pageWidth;

	/// <summary>
	/// Left offset of every line, and also the top and bottom page margin, in points.
	/// </summary>
	private const double Margin = 20;
	private const double LogoSize = 80;
	/// <summary>
	/// Vertical advance per line: 10 for normal text, 18 for double-height text.
	/// </summary>
	private const double FormatNormal = 10;
	private const double FormatLarge = 18;

	private const double DefaultFontSize = 8;
	private const double LargeFontSize = 16;

	private const int CharactersInLine = 42;

	private readonly IFormatProvider formatProvider;

	private bool isDisposed;

	#region Constructors/Destructors

	static ReceiptDocument()
	{
		var fontDataProvider = new App.Printing.EmbeddedFontProvider();

		var fontWithSpecialChars = StringTable.GetString104();

		var resolver = new PdfFontResolver(fontWithSpecialChars, fontDataProvider);

		// GlobalFontSettings is shared by the whole process, so the resolver and Unicode default
		// are set here before StandardFont is created below.
		GlobalFontSettings.DefaultFontEncoding = PdfFontEncoding.Unicode;
		GlobalFontSettings.FontResolver = resolver;

		FontName = fontWithSpecialChars;
		StandardFont = new XFont(FontName, DefaultFontSize, XFontStyle.Regular);
	}

	public ReceiptDocument(IFormatProvider formatProvider, PageLayout configuration)
	{
		this.formatProvider = formatProvider ?? throw new ArgumentNullException(nameof(formatProvider));

		if (configuration == null)
		{
			throw new ArgumentOutOfRangeException(nameof(configuration));
		}

		document = new PdfDocument();

		pageSize = configuration.GetPageSize();
		pageOrientation = configuration.GetPageOrientation();

		document.Info.Creator = "garleLia Service";

		// Flush must run before MeasureString: it creates the first page and the graphics object,
		// which is null until then.
		Flush();

		pageWidth = this.graphics!.MeasureString(new string(' ', CharactersInLine), StandardFont);
	}
	#endregion Constructors/Destructors

	public IFormatProvider FormatProvider => formatProvider;

	public uint CharactersPerLine => CharactersInLine;

	#region Print Methods


	/// <summary>
	/// Draws one padded line at the cursor. Null text throws, and text longer than 42 characters
	/// throws from Align. Blank or whitespace text draws nothing but still advances by the line
	/// height.
	/// </summary>
	public void WriteText(string text, TextFormats? format = default, TextAlignment? alignment = default)
	{
#pragma warning disable MA0015 //Specify the parameter name in ArgumentException
		if (text == null)
		{
			throw new ArgumentNullException(nameof(text));
		}

		var textHeight = GetTextHeight(format ?? TextFormats.None);

		var textFormat = format ?? TextFormats.None;

		var isEmptyText = string.IsNullOrWhiteSpace(text);

		var isUnderline = textFormat.HasFlag(TextFormats.Underlined);

		if (!isEmptyText)
		{
			// Underlined text is framed by a rule above and below, each in an 8-point band, so it
			// uses 8 + line height + 8 points of vertical space.
			if (isUnderline)
			{
				Initialize();
			}

			var textFont = GetTextFont(textFormat);

			// This call may start a new page, so the start point is taken only after the page
			// check.
			var currentPoint = GetStartPoint(textHeight);

			var textAlignment = alignment ?? TextAlignment.Left;

			var textToDraw = Align(text, textAlignment, CharactersInLine);

			var graphics = this.graphics!;

			graphics.DrawString(textToDraw, textFont, XBrushes.Black, currentPoint, XStringFormats.TopLeft);

			currentY += textHeight;

			if (isUnderline)
			{
				Initialize();
			}
		}
		else
		{
			currentY += textHeight;
		}
#pragma warning restore MA0015 //Specify the parameter name in ArgumentException
	}

	/// <summary>
	/// Pads text with spaces to exactly charactersInLine characters, so the string drawn from the
	/// left margin lands left, centred or right within the line.
	/// </summary>
	private static string Align(string text, TextAlignment alignment, int charactersInLine)
	{
		if (text == null)
		{
			throw new ArgumentNullException(nameof(text));
		}

		if (text.Length > charactersInLine)
		{
			throw new ArgumentException("The text cannot be narrower than the content.", nameof(text));
		}

		int charactersIndentLeft;

		switch (alignment)
		{
#pragma warning disable format // @formatter:off
			case TextAlignment.Left:   charactersIndentLeft = 0; break;
			// With 42 characters and a 13-character text, (42-13)/2 = 14.5 rounds to 14 under
			// Math.Round's default round-half-to-even, leaving 15 on the right. An 11-character
			// text gives 15.5, rounded to 16, with 15 on the right.
			case TextAlignment.Center: charactersIndentLeft = (int)Math.Truncate(Math.Round((charactersInLine - text.Length) / 2.0, 0)); break;
			case TextAlignment.Right:  charactersIndentLeft = charactersInLine - text.Length; break;

			default: throw new NotImplementedException($"Invalid text alignment '{alignment}'.");
#pragma warning restore format // @formatter:on
		}

		// The right padding fills whatever the left padding and text leave, so the result is
		// always charactersInLine long.
		var charactersIndentRight = charactersInLine - charactersIndentLeft - text.Length;

		var leftIndet = new string(' ', charactersIndentLeft);
		var rightIndent = new string(' ', charactersIndentRight);

		return string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", leftIndet, text, rightIndent);
	}

	private double GetTextHeight(TextFormats format)
	{
		// Only the line advance is chosen here; the glyph size is chosen separately in
		// GetTextFont.
		var isLargeFormat = TextFormatExtensions.IsDoubleHeight(format);

		return isLargeFormat ? FormatLarge : FormatNormal;
	}

	private XFont GetTextFont(TextFormats format)
	{
		// Plain text reuses the shared static font; any other format builds a new XFont on every
		// call.
		if (format == TextFormats.None)
		{
			return StandardFont;
		}

		// Only Bold combined with double height enlarges the font (16 instead of 8), so the glyphs
		// fit the 18-point line advance. Otherwise the glyph size stays at 8.
		var fontSize = format.HasFlag(TextFormats.Bold) && TextFormatExtensions.IsDoubleHeight(format)
			? LargeFontSize
			: DefaultFontSize;

		var fontStyle = TextFormatExtensions.ToPdfFontStyle(format);

		var fontOptions = new XPdfFontOptions(PdfFontEncoding.Unicode);

		return new XFont(FontName, fontSize, fontStyle, fontOptions);
	}

	/// <summary>
	/// Draws a 0.6-point horizontal rule across the measured text width, centred vertically in an
	/// 8-point band, then advances the cursor by 8. Example: at currentY 100, the line runs at y =
	/// 104 from x = 20 to x = 20 + pageWidth.
	/// </summary>
	public void Initialize()
	{
		var height = DefaultFontSize;

		var point1 = GetStartPoint(height);
		var underlinePoint = point1.Y + (height / 2);
		var point2 = new XPoint(point1.X, underlinePoint);
		var point3 = new XPoint(pageWidth.Width + point1.X, underlinePoint);

		var pen = new XPen(XColors.Black, .6);

		var graphics = this.graphics!;

		graphics.DrawLine(pen, point2, point3);

		currentY += height;
	}

	/// <summary>
	/// A PDF has nothing to cut; this only leaves one blank normal line of 10 points and does not
	/// force a new page.
	/// </summary>
	public void CutPaper()
	{
		currentY += FormatNormal;
	}

	/// <summary>
	/// Draws the converted image at 80 x 80, centred over the text width, and advances by 80.
	/// Example: with a pageWidth of 240, x = (240 - 80) / 2 + 20 = 100.
	/// </summary>
	public void WriteDocument(NonEmptyText logo)
	{
		if (logo == null)
		{
			throw new ArgumentNullException(nameof(logo));
		}

		var image = QrCodeImageExtensions.ToPdfImage(logo);

		var positionX = ((pageWidth.Width - LogoSize) / 2) + Margin;

		// This call can start a new page when 80 points no longer fit above the bottom margin.
		var positionY = CalculateStartLine(LogoSize);

		var rectangle = new XRect(positionX, positionY, LogoSize, LogoSize);

		graphics!.DrawImage(image, rectangle);

		currentY += LogoSize;
	}

	public void WriteBlock(BarcodeData barcode)
	{
		if (barcode == null)
		{
			throw new ArgumentNullException(nameof(barcode));
		}
	}

	public void PrintLogo(int index, WellaLio.Core.Printing.Models.LogoSize size = default, TextAlignment alignment = TextAlignment.Center)
	{
	}

	/// <summary>
	/// Stores a Unicode string under the info key Key_ plus the name; calling again with the same
	/// name replaces the earlier value.
	/// </summary>
	public void SetCustomInfo(string name, string value)
	{
		var key = $"Key_{name}";

		var @string = new PdfString(value, PdfStringEncoding.Unicode);

		document.Info.Elements.SetValue(key, @string);
	}

	public void SetTitle(string name)
	{
		document.Info.Title = name ?? throw new ArgumentNullException(nameof(name));
	}

	public void PrepareDocument()
	{
	}

	public void FinishDocument()
	{
	}

	/// <summary>
	/// Serialises every page drawn so far into a fresh memory stream and wraps it with
	/// isReadyToPrint set to true; nothing is written to disk here.
	/// </summary>
	public PdfOutputFile BeginDocument()
	{
		var stream = new MemoryStream();

		document.Save(stream);

		return new PdfOutputFile(stream, true);
	}

	/// <summary>
	/// The IReceiptPrinter version returns the same output file, typed as IStreamWriter.
	/// </summary>
	IStreamWriter IReceiptPrinter.BeginDocument()
	{
		return BeginDocument();
	}

	/// <summary>
	/// Starts a new page with the configured size and orientation, creates a graphics object for
	/// it, and moves the cursor back to the top margin. Size and orientation are set before the
	/// graphics object is created from the page.
	/// </summary>
	public void Flush()
	{
		this.currentPage = document.AddPage();
		this.currentPage.Size = pageSize;
		this.currentPage.Orientation = pageOrientation;

		this.graphics = XGraphics.FromPdfPage(currentPage);

		this.currentY = Margin;
	}

	/// <summary>
	/// Fills only the document title and info entries from the receipt and draws nothing. Optional
	/// values such as invoice number, tax identifiers, customer and VAT amounts are added only when
	/// present. ReceiptId is added only when the context already carries a result.
	/// </summary>
	internal void WriteReceipt(ReceiptPrintContext context)
	{
		if (context == null)
		{
			throw new ArgumentNullException(nameof(context));
		}

		var receipt = context.Request.Data;

		var receiptNumber = receipt.ReceiptNumber.ToString();

		SetTitle($"Receipt #{receiptNumber}");

		SetCustomInfo("Amount", receipt.Amount.ToString());
		// Only the day and month go into the Date entry.
		SetCustomInfo("Date", receipt.CreateDate.ToInvariantString("dd-MM"));
		SetCustomInfo("Number", receiptNumber);

		if (context.Result != null)
		{
			SetCustomInfo("ReceiptId", (string)context.Result.ReceiptData.Id);
		}

		if (receipt.InvoiceNumber != null)
		{
			SetCustomInfo("Invoice", receipt.InvoiceNumber.ToString()!);
		}

		if (receipt.CashRegisterCode != null)
		{
			SetCustomInfo("ORPCode", receipt.CashRegisterCode.ToString()!);
		}

		if (receipt.DIC != null)
		{
			SetCustomInfo("DIC", receipt.DIC.ToString()!);
		}

		if (receipt.ICDPH != null)
		{
			SetCustomInfo("ICDPH", receipt.ICDPH.ToString()!);
		}

		if (receipt.ICO != null)
		{
			SetCustomInfo("ICO", receipt.ICO.ToString()!);
		}

		if (receipt.Customer != null)
		{
			SetCustomInfo("CustomerId", receipt.Customer.Id.ToString()!);
			SetCustomInfo("CustomerType", receipt.Customer.Type.ToString());
		}

		{
			if (receipt.BasicVatAmount != null)
			{
				SetCustomInfo("BasicVatAmount", receipt.BasicVatAmount.ToString());
			}

			if (receipt.ReducedVatAmount != null)
			{
				SetCustomInfo("ReducedVatAmount", receipt.ReducedVatAmount.ToString());
			}

			if (receipt.TaxFreeAmount != null)
			{
				SetCustomInfo("TaxFreeAmount", receipt.TaxFreeAmount.ToString());
			}
		}
	}
	#endregion Print Methods

	#region Private Methods

	private XPoint GetStartPoint(double textHeight)
	{
		var currentY = CalculateStartLine(textHeight);

		return new XPoint(Margin, currentY);
	}

	/// <summary>
	/// Returns the y at which an item of the given height should start, first opening a new page
	/// when the item would cross Margin above the page bottom. Example: with a page height of 600
	/// the limit is 580, so at currentY 575 a 10-point line gives 585 &gt; 580; Flush runs and 20
	/// is returned.
	/// </summary>
	private double CalculateStartLine(double textHeight)
	{
		var currentOffset = this.currentY;

		var maximumOffset = (double)this.currentPage!.Height - Margin;

		if (currentOffset + textHeight > maximumOffset)
		{
			Flush();
		}

		return this.currentY;
	}

	#endregion Private Methods

	#region IDisposable

	public void Dispose()
	{
		Dispose(true);
	}

	/// <summary>
	/// isDisposed makes repeated calls do nothing.
	/// </summary>
	private void Dispose(bool disposing)
	{
		if (!this.isDisposed)
		{
			if (disposing)
			{
				graphics!.Dispose();
				document.Dispose();
			}

			this.isDisposed = true;
		}
	}
	#endregion IDisposable
}
#pragma warning restore MA0034
#pragma warning restore MA0048
