/*
 * Renders receipt text, rule lines and QR codes onto PDF pages by drawing at a running vertical
 * offset and starting a new page whenever the next item would cross the bottom margin. The
 * constructor creates the document and its first page through Close, so page and graphics exist
 * before any drawing call. Each Write, Flush and Feed advances yOffset, and every drawing call
 * goes through CalculateYOffsetFromTop, the only place where a page break happens. Finish wraps
 * the document in PdfDocumentWriter, which can save it to a stream only once.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using App.Text;
using WellaLio.Core.Printing;
using PdfSharpCore;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using App.Serialization;

namespace App.Receipts.Printing
{
  internal sealed class PdfPrintJob : ITextPrinter
  {
    private PdfPage page;
    private XGraphics graphics;
    private double yOffset;
    private readonly PdfDocument pdfDocument;
    private readonly PageSize pageSize;
    private readonly PageOrientation orientation;
    private const string FontFamily = "Consolas";
    private const double Margin = 20;
    private const double newLineMargin = 10;
    private const double linePrintHeight = 18;
    private const double normalTextSize = 8;
    private const double doubleHeightTextSize = 8;
    private const double qrCodeWidth = 16;
    private readonly IFormatProvider formatProvider;
    /// <summary>
    /// Cached regular font returned by GetFont for plain text, so unformatted lines do not create a
    /// new XFont each time.
    /// </summary>
    private readonly XFont font = new XFont(StringTable.GetString66(), normalTextSize, XFontStyle.Regular);

    public PdfPrintJob(IFormatProvider formatProvider, PdfPageLayout pdfPrintOptions)
    {
      this.formatProvider = formatProvider ?? throw new ArgumentNullException(nameof(formatProvider));

      if (pdfPrintOptions == null)
        throw new ArgumentOutOfRangeException(nameof(pdfPrintOptions));

      pdfDocument = new PdfDocument();

      pageSize = pdfPrintOptions.PageSize;
      orientation = pdfPrintOptions.Orientation;
      pdfDocument.Info.Creator = StringTable.GetString67();

      // Close adds the first page and its graphics, which every drawing method relies on; it also
      // sets yOffset to the top margin.
      Close();
    }

    public IFormatProvider FormatProvider => formatProvider;

    public uint LineWidth => 42;

    public void Write(string text, TextFormat? textFormat = null,
      TextAlignment? alignment = null)
    {
      if (text == null)
        throw new ArgumentNullException(nameof(text));

      TextFormat format = textFormat.GetValueOrDefault();

      double yPrintSize = GetYPrintSize(format);

      bool isEmptyOrSpace = string.IsNullOrWhiteSpace(text);

      // Underlined text is framed by a rule line above and below it.
      bool renderNewLine = format.HasFlag(TextFormat.Underlined);

      // Whitespace-only or empty text draws nothing, not even underline rules, and only advances
      // yOffset by the line height so blank lines keep their space.
      if (isEmptyOrSpace is false)
      {
        if (renderNewLine)
        {
          Flush();
        }

        XFont xFont = GetFont(format);
        XPoint yPostion = CalculateYPosition(yPrintSize);

        graphics.DrawString(text, xFont, XBrushes.Black,
          yPostion, XStringFormats.TopLeft);

        yOffset += yPrintSize;

        if (renderNewLine)
        {
          Flush();
        }

        return;
      }

      //Empty text

      yOffset += yPrintSize;
    }

    /// <summary>
    /// Normal text advances 10 units per line and double-height text 18 units, as judged by
    /// IsDoubleHeight.
    /// </summary>
    private double GetYPrintSize(TextFormat textFormat)
    {
      if (FontStyleExtensions.IsDoubleHeight(textFormat) is false)
      {
        return newLineMargin;
      }

      return linePrintHeight;
    }

    private XFont GetFont(TextFormat textFormat)
    {
      var doubleHeightSize = 2;

      // Only the exact None format reuses the cached font; any flag, such as DoubleHeight, builds
      // a new font, doubling 8 to 16 points for double height.
      if (textFormat == TextFormat.None)
      {
        return font;
      }

      double size = textFormat.HasFlag(TextFormat.DoubleHeight)
        ? normalTextSize * doubleHeightSize
        : normalTextSize;

      XFontStyle xFontStyle = FontStyleExtensions.ToXFontStyle(textFormat);

      return new XFont(StringTable.GetString66(), size, xFontStyle);
    }

    /// <summary>
    /// Draws a horizontal rule from the left margin to x = 205 through the middle of an 8-unit
    /// band, then moves down by that band; Write also calls it before and after underlined text.
    /// </summary>
    public void Flush()
    {
      const double lineHeight = normalTextSize;

      XPoint p = CalculateYPosition(lineHeight);
      double y = p.Y + lineHeight / 2;

      var startPoint = new XPoint(p.X, y);
      var endPoint = new XPoint(205, y);
      var linePen = new XPen(XColors.Black, 0.6);

      graphics.DrawLine(linePen, startPoint, endPoint);

      yOffset += lineHeight;
    }

    /// <summary>
    /// Adds vertical space without drawing anything, so a page break is only checked by the next
    /// drawing call.
    /// </summary>
    public void Feed()
    {
      yOffset += newLineMargin;
    }

    public void Write(ReceiptId image)
    {
      if (image == null)
        throw new ArgumentNullException(nameof(image));

      // The QR bitmap is saved as BMP into memory and rewound to position 0, because XImage reads
      // the image from the stream's current position.
      Bitmap bitmap = QrCodeExtensions.ToQrBitmap(image);

      var memoryStream = new MemoryStream();
      bitmap.Save(memoryStream, ImageFormat.Bmp);

      memoryStream.Position = 0;
      XImage xImage = XImage.FromStream(() => memoryStream);

      var imageSize = 80; //px

      // The 80-unit square is placed at x = 70 and may move to a new page first; yOffset then
      // advances by 80.
      double yPos = CalculateYOffsetFromTop(imageSize);
      var rectangle = new XRect(70, yPos, imageSize, imageSize);

      graphics.DrawImage(xImage, rectangle);

      yOffset += imageSize;
    }

    public void Write(BarcodeOptions barCodeData)
    {
      if (barCodeData == null)
        throw new ArgumentNullException(nameof(barCodeData));
    }

    /// <summary>
    /// Stores the value in the document info dictionary under the given key prefixed with a fixed
    /// string, so repeated keys overwrite the earlier value.
    /// </summary>
    public void SetInfo(string key, string value)
    {
      var modifiedKey = StringTable.GetString68() + key;

      var pdfString = new PdfString(value);

      pdfDocument.Info.Elements.SetValue(modifiedKey, pdfString);
    }

    public void SetTitle(string printTitle)
    {
      pdfDocument.Info.Title = printTitle ?? throw new ArgumentNullException(nameof(printTitle));
    }

    public void InitializePrinter()
    {
    }

    public void Begin()
    {
    }

    /// <summary>
    /// The writer holds the same document object, so anything drawn after Finish still ends up in
    /// the saved output.
    /// </summary>
    public PrintDocument Finish()
    {
      return new PdfDocumentWriter(pdfDocument);
    }

    private XPoint CalculateYPosition(double expectedSpace)
    {
      double yPointFromTop = CalculateYOffsetFromTop(expectedSpace);

      var position = new XPoint(Margin, yPointFromTop);

      return position;
    }

    /// <summary>
    /// Starts a new page when the item would pass the bottom margin; for a page 600 high the limit
    /// is 580, so yOffset 575 plus 10 breaks the page and returns 20.
    /// </summary>
    private double CalculateYOffsetFromTop(double expectedSpace)
    {
      double currentOffset = yOffset;

      var tillEndOfPage = (double)page.Height - Margin;

      bool spaceIsBelowMargin = currentOffset + expectedSpace > tillEndOfPage;

      if (spaceIsBelowMargin)
      {
        Close();
      }

      return yOffset;
    }

    /// <summary>
    /// Despite its name, this opens a fresh page with the configured size and orientation and
    /// replaces graphics, so later drawing goes to the new page only.
    /// </summary>
    public void Close()
    {
      page = pdfDocument.AddPage();
      page.Size = pageSize;
      page.Orientation = orientation;

      graphics = XGraphics.FromPdfPage(page);

      yOffset = Margin;
    }

    /// <summary>
    /// One-shot saver for the finished PDF; the lock makes the saved check and flag update atomic,
    /// so concurrent callers cannot both save.
    /// </summary>
    private class PdfDocumentWriter : PrintDocument
    {
      private bool isSaved;
      private readonly PdfDocument pdfDocument;
      private readonly object mutex;

      public PdfDocumentWriter(PdfDocument pdfDocument)
      {
        this.pdfDocument = pdfDocument ?? throw new ArgumentNullException(nameof(pdfDocument));

        mutex = new object();
      }

      public void Write(Stream outputStream)
      {
        if (outputStream == null)
          throw new ArgumentNullException(nameof(outputStream));

        if (outputStream.CanWrite is false)
          throw new ArgumentException(StringTable.GetString176(), nameof(outputStream));

        // The flag is set before saving, so even a Save that throws leaves the writer unusable for
        // a second attempt.
        ThrowIfAlreadySaved();
        
        pdfDocument.Save(outputStream);
      }

      private void ThrowIfAlreadySaved()
      {
        lock (mutex)
        {
          if (isSaved)
          {
            throw new InvalidOperationException(StringTable.GetString177());
          }

          isSaved = true;
        }
      }
    }
  }
}
