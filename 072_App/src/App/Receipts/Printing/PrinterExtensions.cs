/*
 * Convenience methods layered on ITextPrinter that format, wrap or justify text with the string
 * helpers and hand each resulting line to Write. Only FeedLines and WriteLine call Feed. With a
 * LineLimitedPrinter underneath, each Write and each Feed issued here counts as a line.
 */
using System;
using System.Linq;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;

namespace App.Receipts.Printing
{
  internal static class PrinterExtensions
  {
    /// <summary>
    /// Calls Feed once per requested line; zero feeds nothing, and the default is one.
    /// </summary>
    public static void FeedLines(this ITextPrinter obj, uint lineFeeds = 1)
    {
      if (obj is null)
      {
        throw new ArgumentNullException(nameof(obj));
      }

      while (lineFeeds > 0)
      {
        obj.Feed();

        lineFeeds--;
      }
    }

    /// <summary>
    /// One Write followed by one Feed; the text is passed on without wrapping.
    /// </summary>
    public static void WriteLine(this ITextPrinter obj, string text, TextFormat? format = null, TextAlignment? alignment = null)
    {
      if (obj is null)
      {
        throw new ArgumentNullException(nameof(obj));
      }

      obj.Write(text, format, alignment);
      obj.Feed();
    }

    /// <summary>
    /// Each array element becomes its own Write, with no Feed between them.
    /// </summary>
    public static void WriteLines(this ITextPrinter obj, string[] lines, TextFormat? format = null, TextAlignment? alignment = null)
    {
      foreach (string line in lines)
      {
        obj.Write(line, format, alignment);
      }
    }

    /// <summary>
    /// Despite the name, the formatted string goes out in a single Write, with no Feed and no
    /// wrapping; formatting uses the current culture.
    /// </summary>
    public static void WriteLineFormat(this ITextPrinter obj, string format, params object[] args)
    {
      if (obj is null)
      {
        throw new ArgumentNullException(nameof(obj));
      }

      string result = string.Format(format, args);

      obj.Write(result, null, null);
    }

    /// <summary>
    /// Same as the overload above, but values are formatted with the given provider.
    /// </summary>
    public static void WriteLineFormat(this ITextPrinter obj, IFormatProvider provider, string format, params object[] args)
    {
      if (obj is null)
      {
        throw new ArgumentNullException(nameof(obj));
      }

      string result = string.Format(provider, format, args);

      obj.Write(result, null, null);
    }

    public static void WrapLines(this ITextPrinter obj, string text, TextFormat? format = null, TextAlignment? alignment = null)
    {
      if (obj is null)
      {
        throw new ArgumentNullException(nameof(obj));
      }

      // Double-width text wraps at half the width, at least 1. LineWidth 42 gives 21, and
      // LineWidth 1 stays 1.
      uint pageWidth = ((format != null) && FontStyleExtensions.IsDoubleWidth(format.Value))
        ? Math.Max(obj.LineWidth / 2, 1U)
        : obj.LineWidth;

      // Each wrapped line is written with the same format and alignment, so a long text becomes
      // several Write calls.
      string[] lines = text.SplitLines(pageWidth);

      foreach (var x in lines)
      {
        obj.Write(x, format, alignment);
      }
    }

    /// <summary>
    /// Formats with the current culture and wraps the result with no text format or alignment.
    /// </summary>
    public static void WrapLines(this ITextPrinter obj, string format, params object[] args)
    {
      if (obj is null)
      {
        throw new ArgumentNullException(nameof(obj));
      }

      string result = string.Format(format, args);

      obj.WrapLines(result, null, null);
    }

    public static void WrapLines(this ITextPrinter obj, IFormatProvider provider, string format, params object[] args)
    {
      if (obj is null)
      {
        throw new ArgumentNullException(nameof(obj));
      }

      string result = string.Format(provider, format, args);

      obj.WrapLines(result, null, null);
    }

    public static void WriteJustified(this ITextPrinter obj, string text, string secondText)
    {
      if (obj is null)
      {
        throw new ArgumentNullException(nameof(obj));
      }

      obj.WriteJustified(text, ' ', secondText);
    }

    /// <summary>
    /// The text is justified against the printer's full LineWidth, with no halving for double
    /// width, and each resulting line is written unformatted.
    /// </summary>
    public static void WriteJustified(this ITextPrinter obj, string text, char padding, string secondText)
    {
      if (obj is null)
      {
        throw new ArgumentNullException(nameof(obj));
      }

      string[] lines = text.JustifyLines(obj.LineWidth, padding, secondText);

      foreach (var x in lines)
      {
        obj.Write(x, null, null);
      }
    }
  }
}
