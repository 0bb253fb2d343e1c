/*
 * Holds a page line limit and the text printed each time it is reached, as used by
 * LineLimitedPrinter. The limit must be at least 1 and the text non-null, though the text may be
 * empty.
 */
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using System;

namespace App.Receipts.Printing
{
  internal sealed class LineLimit
  {
    private readonly uint maxLines;
    private readonly string overflowText;

    public LineLimit(uint length, string content)
    {
      if (length == 0)
      {
        throw new ArgumentOutOfRangeException(nameof(length));
      }

      maxLines = length;
      overflowText = content ?? throw new ArgumentNullException(nameof(content));
    }

    public uint GetMaxLines()
    {
      return maxLines;
    }

    public string GetOverflowText()
    {
      return overflowText;
    }
  }
}
