/*
 * Prints receipt text that may contain embedded tokens, each enclosed between two U+001A
 * characters. PrintText scans for these pairs and wraps the plain text between them onto the
 * printer. It passes each parsed token to PrintToken, which turns it into a page break, barcode,
 * QR code or formatted text. Option flags can suppress page-break and QR tokens.
 */
using System;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using WellaLio.Core.Printing.Models;

namespace App.Receipts.Printing
{
  internal class TokenPrinter
  {
    public static void PrintText(ReceiptText text, ITextPrinter renderer, PrintOptionFlags options = 0)
    {
      if ((System.Object)text is null || System.String.IsNullOrEmpty((string)text))
      {
        throw new ArgumentNullException(nameof(text));
      }

      if (renderer is null)
      {
        throw new ArgumentNullException(nameof(renderer));
      }

      string value = (string)text;
      int endIndex = value.Length - 1;
      int startIndex = 0;

      // Example: "A", separator, token, separator, "B" wraps "A", prints the token, then leaves
      // "B" for the wrap after the loop.
      while (startIndex <= endIndex)
      {
        int indexOfSep = value.IndexOf('\u001A', startIndex);

        if (indexOfSep == -1)
        {
          break;
        }

        if (startIndex != indexOfSep)
        {
          string segment = value.Substring(startIndex, indexOfSep - startIndex);

          renderer.WrapLines(segment, null, null);
        }

        int indexOfEndSep = value.IndexOf('\u001A', indexOfSep + 1);

        // An opening separator with no closing one is not a token; the rest of the text, separator
        // included, is printed as plain text below.
        if (indexOfEndSep == -1)
        {
          startIndex = indexOfSep;
          break;
        }

        int count = indexOfEndSep - indexOfSep + 1;

        // The substring includes both separators; text that does not parse as a token is dropped
        // silently.
        if (Token.TryParse(value.Substring(indexOfSep, count), out Token token))
        {
          PrintToken(token, renderer, options);
        }

        startIndex = indexOfEndSep + 1;
      }

      // Prints whatever follows the last token, or the whole text when it has no separators.
      if (startIndex <= endIndex)
      {
        renderer.WrapLines(startIndex == 0
          ? value
          : value.Substring(startIndex), null, null);
      }
    }

    private static void PrintToken(Token token, ITextPrinter renderer, PrintOptionFlags options)
    {
      if (token is null)
      {
        throw new ArgumentNullException(nameof(token));
      }

      if (renderer is null)
      {
        throw new ArgumentNullException(nameof(renderer));
      }

      // A page break closes the current page on the printer unless the option suppresses it.
      if (token is PageBreakToken)
      {
        if (options.HasFlag(PrintOptionFlags.DontWritePageBreakTokens))
        {
          return;
        }

        renderer.Close();

        return;
      }

      // A barcode token that cannot be turned into BarcodeOptions prints nothing.
      if (token is BarcodeToken barcodeToken)
      {
        if (BarcodeTokenExtensions.TryCreateBarcode(barcodeToken, out BarcodeOptions barcodeOptions))
        {
          renderer.Write(barcodeOptions);

          return;
        }

        return;
      }

      // A QR token prints through Write(ReceiptId) unless suppressed; a failed conversion prints
      // nothing.
      if (token is QrCodeToken qrCodeToken)
      {
        if (options.HasFlag(PrintOptionFlags.DontWriteQrCodeTokens))
        {
          return;
        }

        if (BarcodeTokenExtensions.TryCreateQrCode(qrCodeToken, out ReceiptId receiptId))
        {
          renderer.Write(receiptId);
        }

        return;
      }

      // Text tokens keep their own format and alignment and are wrapped; empty content is skipped.
      if (token is TextToken textToken)
      {
        string content = textToken.Content;

        if (!string.IsNullOrEmpty(content))
        {
          renderer.WrapLines(content, textToken.Format, textToken.Alignment);
        }
      }
    }
  }
}
