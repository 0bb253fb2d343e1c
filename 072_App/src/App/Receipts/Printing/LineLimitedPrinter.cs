/*
 * Decorator over another ITextPrinter that counts printed lines. Each time the count reaches the
 * configured limit, it prints the overflow text centered and starts counting again. Every call is
 * forwarded to the wrapped printer. Only text writes, Feed and Flush are counted; receipt-id and
 * barcode writes pass through uncounted.
 */
using System;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using App.Serialization;

namespace App.Receipts.Printing
{
  internal sealed class LineLimitedPrinter : ITextPrinter
  {
    /// <summary>
    /// Lines left before the next overflow text. It starts at the limit and is reset to it after
    /// each overflow, so it never has to go below zero.
    /// </summary>
    private uint remainingLines;
    private readonly ITextPrinter subject;
    private readonly LineLimit lineLimit;
    private readonly int lineWidth;

    public LineLimitedPrinter(ITextPrinter subject, uint pageWidth, LineLimit textSubstring)
    {
      this.subject = subject ?? throw new ArgumentNullException(nameof(subject));
      lineLimit = textSubstring ?? throw new ArgumentNullException(nameof(textSubstring));

      if (pageWidth == 0)
      {
        throw new ArgumentException("Page Width must be a positive, non-zero value.", nameof(pageWidth));
      }

      // Chunk width comes from the page width given here, while the LineWidth property reports the
      // wrapped printer's own width.
      lineWidth = (int)pageWidth;
      remainingLines = textSubstring.GetMaxLines();
    }

    public IFormatProvider FormatProvider
    {
      get { return subject.FormatProvider; }
    }

    public uint LineWidth
    {
      get { return subject.LineWidth; }
    }

    public void InitializePrinter()
    {
      subject.InitializePrinter();
    }

    public void Begin()
    {
      subject.Begin();
    }

    public void Write(ReceiptId content)
    {
      subject.Write(content);
    }

    public void Write(BarcodeOptions options)
    {
      subject.Write(options);
    }

    public void Close()
    {
      subject.Close();
    }

    public PrintDocument Finish()
    {
      return subject.Finish();
    }

    public void Write(string content, TextFormat? format = null, TextAlignment? alignment = null)
    {
      if (content == null)
      {
        throw new ArgumentNullException(nameof(content));
      }

      int length = content.Length;
      // Double-width text uses half the width, at least 1. Width 42 gives 21, so a 50-character
      // string goes out as 21, 21 and 8 characters, which counts as three lines.
      int chunkWidth = format.HasValue && FontStyleExtensions.IsDoubleWidth(format.Value) ? Math.Max(lineWidth / 2, 1) : lineWidth;
      int offset = 0;

      // Each chunk is a separate Write and counts as one line; empty content writes nothing and
      // counts nothing.
      while (offset < length)
      {
        string chunk = content.Substring(offset, Math.Min(length - offset, chunkWidth));
        subject.Write(chunk, format, alignment);
        OnLinePrinted();
        offset += chunk.Length;
      }
    }

    public void Feed()
    {
      subject.Feed();
      OnLinePrinted();
    }

    /// <summary>
    /// With a limit of 3, the third counted line brings the counter to 0, the overflow text is
    /// written, and the counter goes back to 3.
    /// </summary>
    private void OnLinePrinted()
    {
      LineLimit limit = lineLimit;

      remainingLines--;

      if (remainingLines == 0)
      {
        // Written straight to the wrapped printer, so the overflow text itself is not counted and
        // cannot trigger another overflow.
        subject.Write(limit.GetOverflowText(), null, TextAlignment.Center);

        remainingLines = limit.GetMaxLines();
      }
    }

    /// <summary>
    /// A flush is counted as one line, just like a feed.
    /// </summary>
    public void Flush()
    {
      subject.Flush();
      OnLinePrinted();
    }
  }
}
